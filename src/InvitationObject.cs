/*
 * Unity component for one invitable doll entry. It holds the entry's button, its invited and
 * not-invited sprites and status image, the model image and name, an invited flag, a URL, an id
 * and a height.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvitationObject:MonoBehaviour
{
    public Doll doll;

    [Header("References")]
    public Button inviteButton;
    public Sprite invitedSprite;
    public Sprite notInvitedSprite;
    public Image invitationStatusImage;
    public bool invited = false;
    public Image modelImage;
    public Text modelName;
    public string Urll;
    public int dolli_id, height;
}
