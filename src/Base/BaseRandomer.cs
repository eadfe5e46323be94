namespace Base
{
    /// <summary>
    /// Deals the numbers 0 to count - 1 in a random order, each once per round, then shuffles
    /// them for a new round.
    /// </summary>
    public class BaseRandomer
    {
        readonly int[] order;
        int next;

        public BaseRandomer(int count)
        {
            order = new int[count];
            for (int i = 0; i < count; i++)
            {
                order[i] = i;
            }
            next = count;
        }

        public int GetRoundRobin()
        {
            if (next >= order.Length)
            {
                for (int i = order.Length - 1; i > 0; i--)
                {
                    int j = UnityEngine.Random.Range(0, i + 1);
                    int t = order[i];
                    order[i] = order[j];
                    order[j] = t;
                }
                next = 0;
            }
            return order[next++];
        }
    }
}
