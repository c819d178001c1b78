/*
 * Holds one challenge as the game's data source describes it: text, image URLs, price,
 * requirements, rewards, doll and a timed state. The copy constructor takes every property across.
 * boostedWhenEntering is not copied, so a copy starts with it false. ChallengeInfo reads these
 * values to fill a challenge card.
 */
using System;

[Serializable]
public class Challenge
{
    /// <summary>
    /// Leaves strings and objects null and numbers zero until they are filled.
    /// </summary>
    public Challenge()
    {
    }

    /// <summary>
    /// Copies all seventeen properties one by one. A property added to the class must also be added
    /// here, or copies will lose it.
    /// </summary>
    public Challenge(Challenge challengeToCopy)
    {
        challenge_id = challengeToCopy.challenge_id;
        description = challengeToCopy.description;
        img_bg = challengeToCopy.img_bg;
        img_submission_thumb = challengeToCopy.img_submission_thumb;
        img_background = challengeToCopy.img_background;
        img_doll = challengeToCopy.img_doll;
        background = challengeToCopy.background;
        prerequisites = challengeToCopy.prerequisites;
        price = challengeToCopy.price;
        requirements = challengeToCopy.requirements;
        rewards = challengeToCopy.rewards;
        rewards_rate = challengeToCopy.rewards_rate;
        doll = challengeToCopy.doll;
        state = challengeToCopy.state;
        state_time_left = challengeToCopy.state_time_left;
        state_time_max = challengeToCopy.state_time_max;
        img_head_circular = challengeToCopy.img_head_circular;
    }

    // added outside api
    public bool boostedWhenEntering;

    public int challenge_id { get; set; }
    public string description { get; set; }     // short tittle for challenge (outfit name)
    public string img_bg { get; set; }      // URL for background image
    public string img_submission_thumb { get; set; }    // URL for submission thumbnail
    public string img_background { get; set; }      // URL for "details" background image
    public string img_doll { get; set; }
    public Background background { get; set; }      // Colors and images for Challenge
    public Prerequisite prerequisites { get; set; }     // Prerequisites and restrictions to enter this Challenge
    public Price price { get; set; }        // Price in terms of game settings
    public Requirement requirements { get; set; }       // Requirements you must meet to pass this Challenge
    public Reward rewards { get; set; }     // (Experience and Currency) Rewards for passing this Challenge
    public RateRewards rewards_rate { get; set; }       // Rating based bonus rewards (Experience and Currency) for passing this Challenge
    /// <summary>
    /// ChallengeInfo reads doll for the head image and name, and treats a null doll as the boss.
    /// </summary>
    public Doll doll { get; set; }      // Used to describe a character to dress in items
    /// <summary>
    /// Only "open" lets a card open the details page. ChallengeInfo treats every other value the
    /// same way, as locked.
    /// </summary>
    public string state { get; set; }     // "submitted" if a valid submission was attempted (regardless of point value). "open" if still attemptable. "done" if done already today. "soon" if it becomes unlocked later today. "locked" if cannot be attempted soon or later today
    public int state_time_left { get; set; }        // How much time until the challenge becomes available (open state) or closes (submitted state)
    public int state_time_max { get; set; }     // The maximum amount of time the day has (how much time state_time_left counts down from during open state) or how much time the challenge closure countdown will be at from the submission's moment
    public string img_head_circular { get; set; }       // URL helper for the doll's head. Better to use doll['img']['head']['circular_full'], which gives higher quality image
}
