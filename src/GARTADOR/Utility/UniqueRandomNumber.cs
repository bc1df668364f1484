/*
 * Draws integers from 0 to max minus 1 without repeats: the constructor fills a pool, each draw
 * removes a random entry, and an empty pool is refilled so a new round starts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARTADOR.Utility
{
    public class UniqueRandomNumber
    {
        private int maxRange;
        private List<int> numbers = new List<int>();

        public UniqueRandomNumber(int max)
        {
            maxRange = max;
            ResetNumbers(); // Initialize the list with unique numbers
        }

        public void ResetNumbers()
        {
            numbers.Clear();
            for (int i = 0; i < maxRange; i++)
            {
                numbers.Add(i);
            }
        }

        public int GetRandomNumber()
        {
            if (numbers.Count == 0)
            {
                // Reset the list if all numbers have been used
                ResetNumbers();
            }

            // Random.Range with int arguments excludes the upper bound, so index falls inside the
            // list.
            int index = Random.Range(0, numbers.Count);
            int randomNumber = numbers[index];
            numbers.RemoveAt(index);
            return randomNumber;
        }
    }
}
