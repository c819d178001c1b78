/*
 * One row of the notifications pop-up; NotificationsPopUp fills it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationElement : MonoBehaviour
{
    public Text titleText;
    public Text bodyText;
    public Text rewardText;
    public Button claimButton;
}
