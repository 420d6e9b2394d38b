using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

namespace Game.NonPlayableCharacters.Scripts.Combat
{
    /// <summary>
    /// A struct: chained calls return copies, so a call whose result is not stored may change only
    /// that copy while the shared dictionary still sees weight changes.
    /// </summary>
    public struct DecisionSelector
    {
        private Dictionary<string, int> _weights;
        
        private string[] _keys;

        /// <summary>
        /// Adds a new key decision to the dictionary, it's probability is weight / total
        /// </summary>
        /// <param name="key">The value that will be retruned if this decision is selected</param>
        /// <returns>This instanceITselft</returns>
        public DecisionSelector AddKey(string key)
        {
            if(_weights == null)
                _weights = new Dictionary<string, int>();

            // Keys start at weight 0, so they are never picked until given a weight.
            _weights[key] = 0;
            
            return this;
        }
        /// <summary>
        /// Builds the choises table. Needed after adding a new AddKey or before selecting a Decide.
        /// </summary>
        /// <returns>This instance ITselft</returns>
        public DecisionSelector Build()
        {
            // Clear walks only these keys; keys added after the last Build are not reset.
            _keys = _weights.Keys.ToArray();
            return this;
        }

        /// <summary>
        /// Resets all the keys
        /// </summary>
        /// <returns>This instance ITselft</returns>
        public DecisionSelector Clear()
        {
            foreach (var key in _keys)
            {
                _weights[key] = 0;
            }
            return this;
        } 

        /// <summary>
        /// Changes the weight of a key, that might be already entered these will be override
        /// </summary>
        /// <param name="key">Key  to change the weight</param>
        /// <param name="weight">Weight the weight to replace in the key</param>
        /// <returns>This instance ITselft</returns>
        public DecisionSelector PutWeight(string key, int weight)
        {
            if(!_weights.ContainsKey(key))
            {
                UnityEngine.Debug.LogError("Decision key " + key + " not found");
                return this;
            }
            
            _weights[key] = weight;

            return this;
        }

        /// <summary>
        /// Calculates a random decision beased on the keys and weights provided
        /// </summary>
        public string Decide()
        {
            int sum = _weights.Values.Sum();
            // Picks 1..sum; with weights 2 and 3, values 1-2 pick the first key, 3-5 the second.
            int random = Random.Range(1, sum + 1);
            foreach (var pair in _weights)
            {
                // Zero weights are skipped so they can never be chosen.
                if (pair.Value == 0)
                {
                    continue;
                }
                random -= pair.Value;
                if(random <= 0)
                {
                    return pair.Key;
                }
            }
            // Reached when every weight is zero.
            return string.Empty;
        }
    }
}
