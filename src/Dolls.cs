/*
 * Serializable wrapper for a list of Doll records, which starts empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Dolls
{
    public List<Doll> dolls = new List<Doll>();
}
