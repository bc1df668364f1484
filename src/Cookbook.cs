/*
 * Holds the game's recipes as a data asset and answers three lookups on them: a recipe by its
 * result, a random recipe that can be used as an order, and the result that a given set of
 * ingredients makes, if any.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;

[CreateAssetMenu(fileName = "Cookbook", menuName = "Scriptable Objects/Cookbook")]
public class Cookbook : ScriptableObject
{
    [Serializable]
    public class Recipe
    {
        [Tooltip("Recipe which can be used as an order")]
        public bool final = false;
        public Ingredient result;
        public Ingredient[] ingredients;
    }

    public List<Recipe> recipes;

    public Recipe GetRecipe(Ingredient wantedResult, bool final)
    {
        if(final)
        {
            // With final set, only recipes flagged as orders are searched. Otherwise the first
            // recipe with that result is returned whatever its flag, or null if none matches.
            return recipes.FindAll(x => x.final == final).Find(x => x.result == wantedResult);
        }
        return recipes.Find(x => x.result == wantedResult);
    }

    public Recipe GetRandomFinalRecipe()
    {
        var candidates = recipes.FindAll(x => x.final == true);
        // Range with ints excludes the upper bound, so every final recipe is equally likely to be
        // picked.
        return candidates[UnityEngine.Random.Range(0, candidates.Count)];
    }

    /// <summary>
    /// Metoda sprawdza czy z podanych ingredientów (ingredients) można sporządzić jakiś składnik i go zwraca
    /// </summary>
    /// <param name="ingredients"> Lista ingredientów</param>
    /// <returns>Poprawny składnik do stworzenia albo null</returns>
    public Ingredient GetResultFromIngredients(List<Ingredient> ingredients)
    {
        // Recipes are tried in list order, and the first whose ingredients match the input as a
        // multiset wins. Order does not matter, but counts do.
        for(int i=0;i< recipes.Count; i++)
        {
            var recipe = recipes[i];
            if(recipe.ingredients.Length == 0 )
                continue;

            if (ingredients.Count != recipe.ingredients.Length)
                continue;
            var copyArray = new List<Ingredient>(recipe.ingredients);
            var usableIngredientsArray = new List<Ingredient>(ingredients);
            do
            {
                // Each recipe ingredient removes one matching copy from the input. For example,
                // recipe A, A, B matches input B, A, A. Input A, B, B stops when the second A is
                // missing.
                if (usableIngredientsArray.Contains(copyArray[0]))
                {
                    usableIngredientsArray.Remove(copyArray[0]);
                    copyArray.RemoveAt(0);
                }
                else
                {
                    break;
                }
            }
            while (copyArray.Count > 0);
            // Both lists must end empty. The input is copied, so the caller's list is not changed.
            if(copyArray.Count == 0 && usableIngredientsArray.Count == 0)
            {
                return recipe.result;
            }
        }
        return null;
    }
}
