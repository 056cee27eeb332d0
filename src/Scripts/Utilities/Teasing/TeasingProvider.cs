using UnityEngine;
using System.Collections.Generic;

namespace Scripts.Utilities.Teasing {
	/// <summary>
	/// Teasing lines are cached statically and loaded from XML on first use.
	/// </summary>
	public class TeasingProvider {

		private static Dictionary<TeasingType, List<string>> teasingList;
		private static System.Random random = new System.Random();

		public TeasingProvider () {

		}
		/// <summary>
		/// Returns a random text that exists with the given type
		/// </summary>
		/// <param name="type">Teasing type.</param>
		public static string GetRandomTeasingByType (TeasingType type) {
			List<string> teasinglistByType = GetTeasingsByType(type);
			if (teasinglistByType != null) {
				// A type with no entry throws, and an empty list makes Next(0) return 0, so
				// indexing fails.
				int randomIndex = random.Next(teasinglistByType.Count);
				return teasinglistByType[randomIndex];
			}
			return null;
		}

		/// <summary>
		/// Returns all texts that exists with the given type
		/// </summary>
		/// <param name="type">Teasing type.</param>
		public static List<string> GetTeasingsByType (TeasingType type) {
			if (teasingList == null)
				teasingList = XMLReader.CreateTeasingsFromXML();

			if (teasingList != null) {
				return teasingList[type];
			}
			return null;
		}
	}
}
