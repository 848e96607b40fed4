using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Quote {
    public string quoteName;
    public int quoteID;
    public int heroID;
}

public class QuoteDB : MonoBehaviour {
    public List<Quote> heroQuotes = new List<Quote>();

    // Returns a Quote by ID
    public Quote GetQuoteByID(int id) {
        // Falls back to the first quote when no ID matches, and an empty list throws. With
        // duplicate IDs the first match wins.
        Quote returnQuote = heroQuotes[0];
        
        // Loop through the Quotes
        for (int i = 0; i < heroQuotes.Count; i++) {
            // If the ID is equal to the parameter id
            if (id == heroQuotes[i].quoteID) {
                // Set the local variable to the quote and break
                returnQuote = heroQuotes[i];
                break;
            }
        }
        // Return our Quote
        return returnQuote;
    }
}
