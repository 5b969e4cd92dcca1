/*
 * Holds one shared list of ten meter sizes, built once by Get from a table of diameter and flow
 * pairs. Two queries run over the MaxFlow values. Both queries read Types[0] first, so they
 * require a non-empty list. Types is a public list, so entries changed by callers alter the
 * results.
 */
using System;
using System.Collections.Generic;

namespace TalreVel.Brilato
{
    /// <summary>
    /// The meter sizes: nominal diameter Du (mm) and the maximal flow (m3/h) of that size.
    /// </summary>
    class BrilatoDevice_TypeSizes
    {
        internal class TypeSize
        {
            public float Du;
            public float MaxFlow;

            public TypeSize(float du, float maxFlow)
            {
                Du = du;
                MaxFlow = maxFlow;
            }
        }

        private static BrilatoDevice_TypeSizes _instance;

        public List<TypeSize> Types = new List<TypeSize>();

        public static BrilatoDevice_TypeSizes Get()
        {
            if (_instance == null)
                _instance = new BrilatoDevice_TypeSizes();
            return _instance;
        }

        private BrilatoDevice_TypeSizes()
        {
            float[,] sizes = { { 20, 12 }, { 25, 18 }, { 32, 30 }, { 40, 45 }, { 50, 72 },
                { 65, 120 }, { 80, 180 }, { 100, 280 }, { 150, 630 }, { 200, 1200 } };

            for (int i = 0; i < sizes.GetLength(0); i++)
                Types.Add(new TypeSize(sizes[i, 0], sizes[i, 1]));
        }

        /// <summary>
        /// The table's MaxFlow closest to maxFlow; on a tie the smaller one.
        /// </summary>
        public float GetNearestMaxFlow(float maxFlow)
        {
            // Starts from the first entry, and the strict < below keeps an earlier entry on a tie.
            // For example, 15 is 3 from both 12 and 18, so 12 is kept. The list is in ascending
            // order, so the earlier entry is the smaller one.
            float nearest = Types[0].MaxFlow;

            foreach (TypeSize t in Types)
            {
                // For example, with 100 the distances fall to 20 at 120, then rise to 80 at 180,
                // so the result is 120.
                if (Math.Abs(t.MaxFlow - maxFlow) < Math.Abs(nearest - maxFlow))
                    nearest = t.MaxFlow;
            }
            return nearest;
        }

        /// <summary>
        /// Returns 1200 for the list as built.
        /// </summary>
        public float GetMaximalMaxFlow()
        {
            float max = Types[0].MaxFlow;

            foreach (TypeSize t in Types)
            {
                if (t.MaxFlow > max)
                    max = t.MaxFlow;
            }
            return max;
        }
    }
}
