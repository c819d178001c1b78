/*
 * Serializable list of prices, each given as sc, hc and energy amounts.
 */
using System.Collections.Generic;

[System.Serializable]
public class Prices {
    public List<Price> prices = new List<Price>();
}

[System.Serializable]
public class Price {
    public int sc { get; set; }
    public int hc { get; set; }
    public int energy { get; set; }
}
