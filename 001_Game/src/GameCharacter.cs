/*
 * Tracks a character's life points, clamps damage at zero and notifies subscribers when life is
 * restored or set. Life resets to maxLife on Awake and on every inspector change, so a serialized
 * currentLife value is not kept.
 */
using UnityEngine;

public class GameCharacter : MonoBehaviour
{

    public delegate void LifeRecoveredListener();

	public string characterName;

    public string characterTeam;
    public Game.Combat.Team combatTeam;

	public int maxLife;

	[SerializeField]
	int currentLife;
	
	/// <summary>
	/// Example: 30 of 120 life gives 0.25.
	/// </summary>
	public float RemainingLifePercentage { get { return (float)currentLife / (float)maxLife; }}

	LifeRecoveredListener _lifeRecoveredListener;

	void Awake () 
    {
        currentLife = maxLife;
	}
    
    void OnValidate()
    {
        currentLife = maxLife;
    }

    public string GetCharacterName()
    {
        return characterName;
    }

    public string GetCharacterTeam()
    {
        return characterTeam;
    }

    public int GetMaxLife()
    {
        return maxLife;
    }

	public int GetCurrentLife()
	{
		return currentLife;
	}

    public int Damage(int damage)
    {
		// Floors at 0, the value IsDead checks, and returns the remaining life.
		currentLife = Mathf.Max(0, currentLife - damage);
		return currentLife;
    }


    public void RestoreHealthPoints(int healthPoints)
    {
        // Healing is capped at maxLife, and listeners are notified even when the value did not
        // change.
        currentLife = Mathf.Clamp(currentLife + healthPoints, 0, maxLife);
		_lifeRecoveredListener?.Invoke();
    }

	public void SetTotalHealthPoints(int totalLifePoints)
	{
		// The floor of 1 means this call never leaves the character dead.
		currentLife = Mathf.Max(1, totalLifePoints);
		_lifeRecoveredListener?.Invoke();
	}

    public void RemoveAllLifePoints()
    {
        // Neither this nor RestoreAllHealthPoints raises the life-recovered notification.
        currentLife = 0;
    }

    public void RestoreAllHealthPoints()
    {
        currentLife = maxLife;
    }

	public bool IsDead {
		get { return currentLife == 0; }
	}

	public void AddLifeRecoveredListener(LifeRecoveredListener listener)
	{
		_lifeRecoveredListener += listener;
	}

	public void RemoveLifeRecoveredListener(LifeRecoveredListener listener)
	{
		_lifeRecoveredListener -= listener;
	}
}
