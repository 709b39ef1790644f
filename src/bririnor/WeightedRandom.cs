/*
 * Picks items at random with chances in proportion to their weights. Add skips weights of zero or
 * less. Set replaces the weight of the first equal item or adds the item. GetRandom subtracts each
 * weight in turn from a random point within the total.
 */
using System;
using System.Collections.Generic;

namespace bririnor
{
    public class WeightedRandom<T>
    {
        private List<Choice<T>> list;
        private System.Random random = new System.Random();

        public bool autoCombine;

        public WeightedRandom()
        {
            list = new List<Choice<T>>();
        }

        public void Add(T obj, float weight)
        {
            if (weight > 0)
            {
                list.Add(new Choice<T>()
                {
                    value  = obj,
                    weight = weight,
                });
            }
        }

        //同じPrefabを上書き
        public void Set(T obj, float weight)
        {
            for (int i = 0; i < list.Count; i++)
            {
                var data = list[i];
                if (data.value.Equals(obj))
                {
                    data.weight = weight;
                    // Choice is a struct, so the changed copy must be written back into the list.
                    list[i] = data;
                    return;
                }
            }

            // Goes through Add, so a new item with a weight of zero or less is not stored.
            Add(obj, weight);
        }

        public void AddRange(IEnumerable<T> list, Func<T, float> weightGetter)
        {
            foreach(var t in list)
            {
                Add(t, weightGetter(t));
            }
        }

        public void Remove(T obj)
        {
            var index = list.FindIndex(data => data.value.Equals(obj));
            if (index >= 0)
            {
                list.RemoveAt(index);
            }
        }

        public void Clear()
        {
            list.Clear();
        }

        public T GetRandom()
        {
            double sumWeight = 0; //合計重み
            foreach (var data in list)
            {
                sumWeight += data.weight;
            }

            // With weights 1 and 3 the total is 4; r = 2.5 passes the first item (1.5 left) and
            // lands on the second (-1.5).
            double r = random.NextDouble() * sumWeight;
            foreach (var data in list)
            {
                r -= data.weight;
                if (r < 0)
                {
                    return data.value;
                }
            }

            // Reached when the list is empty or the total weight is zero, giving default(T).
            return default(T);
        }

        public struct Choice<T1>
        {
            public T1 value;
            public float weight;
        }
    }
}
