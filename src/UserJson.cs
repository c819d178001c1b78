/*
 * Serializable shapes for user data exchanged as JSON: a progression record with closet items, XP,
 * tickets and user id, a wrapper holding a list of users, and the user profile itself with
 * currencies, energy, experience, wardrobe item ids, likes, doll and level.
 */
using System;
using System.Collections.Generic;

//Outermost class. This is not a list as the JSON returned has an object container for [] if multiple userProfiles

//These two are used to house the list of users in putUser
[Serializable]
public class UserProgressionJsonContainer
{
    public List<Item> closetItems;
    public int XP;
    public int tickets;
    public Guid userId;

    public UserProgressionJsonContainer(List<Item> closetItems, int XP, int tickets, Guid userId)
    {
        this.closetItems = closetItems;
        this.XP = XP;
        this.tickets = tickets;
        this.userId = userId;
    }
}


[System.Serializable]
public class Users
{
    /// <summary>
    /// Starts empty so a Users with no data has a usable list rather than null.
    /// </summary>
    public List<User> users = new List<User>();
}

//the second class for the JSON structure. This is the container used to hold the user class we are interested in manipulating
[System.Serializable]
public class User
{
    [UnityEngine.SerializeField]
    public string cid { get; set; }//deviceid
    public int user_id { get; set; }
    public string username { get; set; }
    public int sc; //social currency
    public int hc; //hard currency
    public int energy; //energy
    public string country { get; set; }
    public int exp; //experience
    /// <summary>
    /// Item ids owned by the user; starts empty, so it is never null for a new User.
    /// </summary>
    public List<int> wardrobe = new List<int>();
    public int likes { get; set; } //number of times liked
    public int cv; //Carpet Time Tickets
    public Doll doll { get; set; } //user doll
    public int level { get; set; } //user level
    public string img_head_circular { get; set; }
    public int user_level { get; set; }

}
