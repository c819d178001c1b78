/*
 * Groups a user, their doll, their statistics and a list of challenge entries into one portfolio.
 */
using System.Collections.Generic;

[System.Serializable]
public class Portfolio {
    public User user { get; set; }
    public Doll doll { get; set; }
    public Statistics statistics { get; set; }
    public List<PortfolioItem> challenges = new List<PortfolioItem>();
}
