using System.Collections.Generic;

public static class ObjectShuffler {

	private static System.Random random = new System.Random ();

	// Puts the list in random order, in place (Fisher-Yates)
	public static void Shuffle<T>(IList<T> list) {
		for (int i = list.Count - 1; i > 0; i--) {
			int j = random.Next (i + 1);
			T swap = list [i];
			list [i] = list [j];
			list [j] = swap;
		}
	}

}
