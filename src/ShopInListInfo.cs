/*
 * Holds the UI for one shop entry in a list. InitButton only starts downloading the collection
 * thumbnail into the shop image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopInListInfo : MonoBehaviour {

	public Image shopImage;
	public Button goToShopButton;
	public string color;
	public int level;
	public int collectionID;

	public GameObject lockImage;
	public Text lockText;


	public void InitButton(Collection collection){

		StartCoroutine (SpriteParser.instance.DownloadImgToImageComponent(collection.url_thumbnail, shopImage));

	}

}
