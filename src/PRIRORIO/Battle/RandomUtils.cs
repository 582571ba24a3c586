/*
 * A lazily created singleton that forwards to UnityEngine.Random.Range.
 */
using UnityEngine;

namespace PRIRORIO.Battle
{
    public class RandomUtils {

        private static RandomUtils _instance = null;
        public static RandomUtils instance {
            get {
                if (_instance == null)
                    _instance = new RandomUtils();
                return _instance;               
            }
        }

        public RandomUtils() { }

        public float Obtain(float min, float max) {        
            return Random.Range(min, max);        
        }

        /// <summary>
        /// The integer overload excludes max, so Obtain(0, 3) gives 0, 1 or 2; the float one can
        /// return max.
        /// </summary>
        public int Obtain(int min, int max) {
            return Random.Range(min, max);
        }

    }
}
