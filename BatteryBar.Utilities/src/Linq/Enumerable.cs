/*
 * Eager Where and Select extension methods: each walks the source once and returns a fully built
 * List instead of a deferred sequence.
 */
using System;
using System.Collections.Generic;

namespace Linq
{
	public static class Enumerable
	{
		// Mimicking .NET 3's System.Linq.Enumerable.Where function
		public static IEnumerable<TSrc> Where<TSrc>(
			this IEnumerable<TSrc> source,
			Func<TSrc, bool> predicate)
		{
			// Results are collected up front, so later changes to source are not seen by the
			// returned list.
			List<TSrc> list = new List<TSrc>();
			foreach (TSrc cur in source)
			{
				if (predicate(cur))
				{
					list.Add(cur);
				}
			}

			return list;
		}

		// Mimicking .NET 3's System.Linq.Enumerable.Select function
		public static IEnumerable<TRes> Select<TSrc, TRes>(
			this IEnumerable<TSrc> source,
			Func<TSrc, TRes> selector)
		{
			List<TRes> list = new List<TRes>();
			foreach (TSrc cur in source)
			{
				list.Add(selector(cur));
			}

			return list;
		}
	}
}
