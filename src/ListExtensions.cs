using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ListExtensions
{
	/// <summary>
	/// Each subset keeps input order, e.g. {a,b,c} with k=2 gives ab, ac, bc.
	/// </summary>
	public static IEnumerable<T[]> Combinations<T>(this IEnumerable<T> elements, int k)
	{
		List<T[]> results = new List<T[]>();
		// k of zero yields exactly one empty array; k above the element count yields none.
		if(k==0)	//// We are trying to find zero number of elements from the input
		{ 
			results.Add(new T[0]); 
		} 
		else	//// Powerset method - Choose an element, and powerset this call to one less and append the current element to the result.
		{ 
			// Skip(index) keeps only later elements, so no element repeats and no subset appears
			// twice in another order.
			int index = 1; 
			foreach(T element in elements)	//// Choose an element
			{ 
				// We powerset here... 
				var rest = elements.Skip(index++).Combinations(k-1); 
				
				// And finally since we've done all the powerset, 
				// Before appending any of the selected items, we can add it to the results. 
				results.AddRange(from combination in rest select new T[]{element}.Concat(combination).ToArray());
			} 
		} 
		return results;
	}
}
