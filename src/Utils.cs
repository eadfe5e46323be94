using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public static class Utils
    {
        /// <summary>
        /// Shuffles the list in place (Fisher-Yates), so equal candidates come in a new order.
        /// </summary>
        public static void ShufflePatternsList(List<EnemyPattern> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                EnemyPattern tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }
    }
}
