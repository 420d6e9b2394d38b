/*
 * Keeps the five most recently registered attack ids in a fixed ring buffer, overwriting the
 * oldest once it is full, so callers can ask whether an id was seen recently.
 */
using System;

namespace Game.Combat.Common
{
  public class AttackRegistry
  {
    private readonly string[] _attackList;
    private int _index = 0;
    private const int DEFAULT_LIST_SIZE = 5;

    public AttackRegistry()
    {
      _attackList = new string[DEFAULT_LIST_SIZE];
    }

    public static string GenerateAttackId(string prefix)
    {
      string sufix = Guid.NewGuid().ToString("N");
      return $"{prefix}_{sufix}";
    }
    
    public void RegisterAttack(string attackId)
    {
      _attackList[_index] = attackId;
      // Wraps back to slot 0 after slot 4, so the sixth id overwrites the first.
      _index = _index < _attackList.Length - 1 ? _index + 1 : 0;
    }

    public bool AttackIsInRegistry(string attackId)
    {
      for (int i = _attackList.Length - 1; i >= 0; i--)
      {
        if (_attackList[i] == attackId)
          return true;
      }
      return false;
    }
  }
}
