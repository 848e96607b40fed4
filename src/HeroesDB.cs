/*
 * Stores heroes with their skins, aliases and quotes, and looks heroes, skins and quotes up by ID
 * or name. Every lookup scans its list in order, returns the first match, and falls back to the
 * first element when nothing matches, so an empty list throws on indexing.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Hero {

	public string heroName;
	public int heroID;
	public string heroPath;
	public List<HeroSkin> heroSkins = new List<HeroSkin> ();
	public List<string> heroAlias = new List<string> ();
	public List<Quote> heroQuotes = new List<Quote>();

	/// <summary>
	/// Any masked value other than 0 selects the _1 suffix; for example heroPath "x" with masked 2
	/// gives "x_1".
	/// </summary>
	public string GetHeroPath(int masked) {
		if (masked == 0) {
			return (this.heroPath + "_0");
		} else {
			return (this.heroPath + "_1");
		}
	}
		
	/// <summary>
	/// Name matching is exact, as in GetHeroByName.
	/// </summary>
	public HeroSkin GetSkinByName(string name) {
		HeroSkin finalSkin = heroSkins[0];

		for (int i = 0; i < heroSkins.Count; i++) {
			if (heroSkins [i].skinName == name) {
				finalSkin = heroSkins [i];
				break;
			}
		}

		return finalSkin;
	}

	public HeroSkin GetSkinByID(int id) {
		HeroSkin finalSkin = heroSkins[0];

		for (int i = 0; i < heroSkins.Count; i++) {
			if (heroSkins [i].skinID == id) {
				finalSkin = heroSkins [i];
				break;
			}				
		}

		return finalSkin;
	}

	public Quote GetQuoteByID(int id) {
		Quote finalQuote = heroQuotes [0];

		for (int i = 0; i < heroQuotes.Count; i++) {
			if (heroQuotes [i].quoteID == id) {
				finalQuote = heroQuotes [i];
				break;
			}
		}

		return finalQuote;
	}

}

[System.Serializable]
public class HeroSkin {

	public enum Event {None, Origin, SummerGames, HalloweenTerror, WinterWonderland, YearOfTheRooster};

	public string skinName;
	public int skinID;
	public string skinPath;
	public List<string> skinAlias;
	public Event skinEvent;
}
	
public class HeroesDB : MonoBehaviour {

	public List<Hero> heroes = new List<Hero> ();

	public Hero GetHeroByID(int id ) {

		Hero finalHero = heroes [0];

		for (int i = 0; i < heroes.Count; i++) {
			if (heroes [i].heroID == id) {
				finalHero = heroes [i];
				break;
			}
		}

		return finalHero;
	}

	public Hero GetHeroByName(string name) {
		
		Hero finalHero = heroes [0];

		for (int i = 0; i < heroes.Count; i++) {
			// The == operator compares ordinally and case-sensitively, so "abc" does not match
			// "Abc" and the first hero is returned.
			if (heroes [i].heroName == name) { // not string.Compare()
				finalHero = heroes [i];
				break;
			}
		}

		return finalHero;
	}

}
