/*
 * Unity component backing one quest button. It keeps the quest's description, background,
 * prerequisites, price, requirements, rewards and state, along with the state's time left and
 * maximum. It also holds UI references such as the quest image, timer, glow and loading animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestInfo : MonoBehaviour {
    public Image questImg;
    public Button questButton;
    public GameObject loadingAnimation;    
    public int quest_id;
    public string description;
    public string img_bg;
    public Background background;
    public Prerequisite prerequisites;
    public Price price;
    public Requirement requirements;
    public Reward rewards;
    public Doll doll;
    public string state;
    public int state_time_left;
    public int state_time_max;
    public Image timer;
    public GameObject glow;
    public bool boostWasOnWhenEntering = false;

    /// <summary>
    /// Copies the quest's data fields. doll, boostWasOnWhenEntering and every UI reference are not
    /// set here.
    /// </summary>
    public QuestInfo(Quest quest)
    {
        this.description = quest.description;
        this.quest_id = quest.quest_id;
        this.img_bg = quest.img_bg;
        this.background = quest.background;
        this.prerequisites = quest.prerequisites;
        this.price = quest.price;
        this.requirements = quest.requirements;
        this.rewards = quest.rewards;
        this.state = quest.state;
        this.state_time_left = quest.state_time_left;
        this.state_time_max = quest.state_time_max;
    }
}
