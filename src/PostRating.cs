/*
 * Rating payload naming a challenge, the winner and loser save ids, a user cid and a last-rating
 * flag.
 */
using System;

[Serializable]
public class PostRating
{
  public int? challenge_id;
  public int? winner_save_id;
  public int? loser_save_id;
  public string cid;
  public bool is_last;
}
