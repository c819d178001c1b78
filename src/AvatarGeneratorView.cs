/*
 * Runs an avatar editor screen built from face parts: a face plus hair, eyes, eyebrows, mouth and
 * nose containers stacked on one face image. A category button fills the item list and sets up
 * that category's color filter buttons; choosing an item routes it by its category id to the
 * matching container, sets its sprite, then sizes and places it relative to the face. The list
 * currentItemsOnFace mirrors what the containers show and is what the two submit paths send: a new
 * avatar after Init, or a change after InitFromPortfolio.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AvatarGeneratorView : MonoBehaviour
{
    /// <summary>
    /// Singleton handle assigned in Awake, so it is only valid once this component has awoken.
    /// </summary>
    public static AvatarGeneratorView instance;
    public Button FacesButton, HairButton, EyesButton, MouthsButton, EyeBrowsButton, NosesButton, submitButton;
    public RectTransform facesRect, hairRect, eyesRect, mouthsRect, eyeBrowsRect, nosesRect, submitButtonRect;
    public Transform itemsParent;
    public RectTransform tutorialPopUp;
    public GameObject Scroll;
    public GameObject itemsPrefab;
    public GameObject itemOnFacePrefab;
    public Image faceParent;
    public float aspectRatio;
    public GameObject faceContainer, hairContainer, eyeBrowContainer, eyesContainer, noseContainer, mouthContainer;
    /// <summary>
    /// These counts decide how many picker children are switched on per category, so the matching
    /// color array and colorPickersParent need at least this many entries.
    /// </summary>
    const int numberOfFaceColors = 3;
    const int numberOfEyeColors = 3;
    const int numberOfLipColors = 4;
    const int numberOfHairColors = 3;
    public Transform colorPickersParent;
    [SerializeField]
    public ColorPicker[] colorPickers;
   
    public Color[] colorsFace, colorsEyes, colorsLips, colorsHair;
    /// <summary>
    /// Holds the latest non-smooth download coroutine so a newer selection can stop it before
    /// starting its own.
    /// </summary>
    public  IEnumerator itemDownloadRoutine;
    public bool downloadingItem;
    public Sprite otherColorPickerSprite, normalColorPickerSprite;
    /// <summary>
    /// Counts every DownloadAndSetItemToFace run; it is compared against 3 to trigger one unload of
    /// unused assets.
    /// </summary>
    int timesDownloaded = 0;
    public Image[] containers;
    /// <summary>
    /// Items currently shown on the face; the submit methods turn each entry into a posted item.
    /// </summary>
    public List<AvatarItem> currentItemsOnFace = new List<AvatarItem>();
    /// <summary>
    /// Objects here are destroyed whenever a category is opened.
    /// </summary>
    List<GameObject> selectedItemsList = new List<GameObject>();
    /// <summary>
    /// Wires each category button to its list, then builds one ColorPicker per child of
    /// colorPickersParent; the serialized array is replaced here.
    /// </summary>
    void Awake()
    {
        instance = this;
        FacesButton.onClick.AddListener(() => {
            GetItemsByCategory(Integration.Categories.Faces);
        });
        HairButton.onClick.AddListener(() => {
            GetItemsByCategory(Integration.Categories.NewHair);
        });
        EyesButton.onClick.AddListener(() => {
            GetItemsByCategory(Integration.Categories.Eyes);
        });
        MouthsButton.onClick.AddListener(() => {
            GetItemsByCategory(Integration.Categories.Mouths);
        });
        EyeBrowsButton.onClick.AddListener(() => {
            GetItemsByCategory(Integration.Categories.EyeBrows);
        });
        NosesButton.onClick.AddListener(() => {
            GetItemsByCategory(Integration.Categories.Noses);
        });
        submitButton.onClick.AddListener(() =>
        {
            SubmitAvatar();
        });
        colorPickers = new ColorPicker[colorPickersParent.childCount];
        for (int i = 0; i < colorPickersParent.childCount; i++)
        {
            // Each picker child is expected to have its Button and Image on its first child; the
            // blue color is only a placeholder that SetColorPickers overwrites.
            colorPickers[i] = new ColorPicker { colorButton = colorPickersParent.GetChild(i).GetChild(0).GetComponent<Button>(), colorImage = colorPickersParent.GetChild(i).GetChild(0).GetComponent<Image>(), color = Color.blue };
        }

    }
    [Header("Tween Stuff")]
    public HorizontalLayoutGroup horizLayout;
    public RectTransform arrowLeft;
    public RectTransform arrowRight;
    public RectTransform horizolScrollRect;
    public void GetHair()
    {
        GetItemsByCategory(Integration.Categories.NewHair);
    }
    /// <summary>
    /// Entry point for a new avatar: clears the tracked items, binds submit to posting a new
    /// avatar, shows the screen, animates the buttons and loads the default face parts.
    /// </summary>
    public void Init()
    {
        GlobalManager.instance.topBarHomebutton.enabled = false;

        currentItemsOnFace.Clear();
        // Listeners are cleared first because InitFromPortfolio may have bound submit to
        // SubmitAvatarFromPortfolio; without this, one click could post both.
        submitButton.onClick.RemoveAllListeners();
        submitButton.onClick.AddListener(() =>
        {
            SubmitAvatar();
        });
        ScreenManager.instance.ShowAvatarGeneratorView();
        StartCoroutine(TweenButtons());
        InitializeFace();
    }
    /// <summary>
    /// Scales the category buttons to 1 one after another, each over 0.5 s with an overshoot ease,
    /// starting 0.2 s apart: faces at 0 s, hair 0.2, eyes 0.4, eyebrows 0.6, mouths 0.8, noses 1.0,
    /// and submit with the scroll area together at 1.2 s.
    /// </summary>
    public  IEnumerator TweenButtons()
    {
        // With the layout group off it no longer repositions the buttons while they animate.
        horizLayout.enabled = false;
        WaitForSeconds wait = new WaitForSeconds(0.2f);
        facesRect.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        yield return wait;
        hairRect.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        yield return wait;
        eyesRect.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        yield return wait;
        eyeBrowsRect.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        yield return wait;
        mouthsRect.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        yield return wait;
        nosesRect.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        yield return wait;
        submitButtonRect.DOScale(1, 0.5f).SetEase(Ease.OutBack);
        // The arrows appear only once the scroll area's tween finishes, about 1.7 s after the
        // coroutine starts.
        horizolScrollRect.DOScale(1, 0.5f).SetEase(Ease.OutBack).OnStepComplete(()=> {
            arrowLeft.gameObject.SetActive(true);
            arrowRight.gameObject.SetActive(true);
        });
       
    }
    public void TweenTutorialPopUp()
    {
        // Waits 1 s, then grows the pop-up to full scale over 0.8 s.
        tutorialPopUp.DOScale(1, 0.8f).SetEase(Ease.OutQuad).SetDelay(1);
    }
    /// <summary>
    /// Entry point for editing a saved avatar: each saved item is downloaded into its container
    /// with the smooth path and no list sender, and submit is rebound so it posts a change rather
    /// than a new avatar.
    /// </summary>
    public void InitFromPortfolio(List<AvatarItem> items)
    {
        currentItemsOnFace.Clear();
        for (int t = 0; t < items.Count; t++)
        {
            // Each item gets its own coroutine, so the items load in parallel and can finish in
            // any order; each one adds itself to currentItemsOnFace when it runs.
            StartCoroutine(DownloadAndSetItemToFace(items[t], null, true));
        }
        ScreenManager.instance.ShowAvatarGeneratorView();
        StartCoroutine(TweenButtons());
        submitButton.gameObject.SetActive(true);
        submitButton.onClick.RemoveAllListeners();
        submitButton.onClick.AddListener(() =>
        {
            SubmitAvatarFromPortfolio();
        });
        GetItemsByCategory(Integration.Categories.Faces);
    }
    /// <summary>
    /// Loads one default item per category from local resources into its container, then opens the
    /// face list. An empty list for any category throws at the index below.
    /// </summary>
    public void InitializeFace()
    {
        List<AvatarItem> faces = Integration.instance.GetListOfAvatarItems(Integration.Categories.Faces, 1, false);
        List<AvatarItem> eyes = Integration.instance.GetListOfAvatarItems(Integration.Categories.Eyes, 1, true);
        List<AvatarItem> eyeBrows = Integration.instance.GetListOfAvatarItems(Integration.Categories.EyeBrows, 1, true);
        List<AvatarItem> mouths = Integration.instance.GetListOfAvatarItems(Integration.Categories.Mouths, 1, true);
        List<AvatarItem> noses = Integration.instance.GetListOfAvatarItems(Integration.Categories.Noses, 1, true);
        List<AvatarItem> hair = Integration.instance.GetListOfAvatarItems(Integration.Categories.NewHair, 1, true);
        // The face uses the last element of its list, while every other part uses the first.
        StartCoroutine(LoadImageFromResourcesAndSet(faces[faces.Count-1],faceContainer.GetComponent<Image>()));
        StartCoroutine(LoadImageFromResourcesAndSet(eyes[0],eyesContainer.GetComponent<Image>()));
        StartCoroutine(LoadImageFromResourcesAndSet(eyeBrows[0], eyeBrowContainer.GetComponent<Image>()));
        StartCoroutine(LoadImageFromResourcesAndSet(mouths[0], mouthContainer.GetComponent<Image>()));
        StartCoroutine(LoadImageFromResourcesAndSet(noses[0], noseContainer.GetComponent<Image>()));
        StartCoroutine(LoadImageFromResourcesAndSet(hair[0], hairContainer.GetComponent<Image>()));
        GetItemsByCategory(Integration.Categories.Faces);
    }
    /// <summary>
    /// Shows the scroll list, removes earlier selection objects, rebuilds the color pickers for
    /// this category, and hands the fetched items to the list.
    /// </summary>
    public void GetItemsByCategory(Integration.Categories category)
    {
        Scroll.SetActive(true);
        ClearSelectedItems();
        List<AvatarItem> items = Integration.instance.GetListOfAvatarItems(category, 10,false);
        SetColorPickers(category);
        AvatarItemList.instance.SetAvatarItems(items);
    }
    /// <summary>
    /// Resets every picker to hidden, with its highlight collapsed to size 0, the normal sprite and
    /// no listeners. It then enables only the pickers for the given category. Each enabled button
    /// gets two listeners: one reloads the list filtered by that picker's color key, the other
    /// highlights the picker. EyeBrows, Noses and any other category leave all pickers hidden.
    /// </summary>
    public void SetColorPickers(Integration.Categories category)
    {
        for (int i = 0; i < colorPickersParent.childCount; i++)
        {
            colorPickers[i].colorImage.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            colorPickers[i].colorImage.sprite = normalColorPickerSprite;
            colorPickersParent.GetChild(i).gameObject.SetActive(false);
            // Removing all listeners here is what keeps each category switch from stacking
            // handlers on the same buttons.
            colorPickersParent.GetChild(i).GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
        }

        if (category == Integration.Categories.Faces)
        {
            for (int i = 0; i < numberOfFaceColors; i++)
            {
                colorPickersParent.GetChild(i).gameObject.SetActive(true);
                colorPickers[i].color = colorsFace[i];
            }
            // Picker index order matters: child 0, 1 and 2 map to the color keys below, and
            // colorsFace[i] gives the color for the same index.
            colorPickersParent.GetChild(0).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                AvatarItemList.instance.SetAvatarItems(Integration.instance.GetListOfAvatarItemsByColor(Integration.Categories.Faces, "white"));
            });
            colorPickersParent.GetChild(1).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                AvatarItemList.instance.SetAvatarItems(Integration.instance.GetListOfAvatarItemsByColor(Integration.Categories.Faces, "lightbrown"));
            });
            colorPickersParent.GetChild(2).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                AvatarItemList.instance.SetAvatarItems(Integration.instance.GetListOfAvatarItemsByColor(Integration.Categories.Faces, "darkbrown"));
            });
            // colorButton is the same Button as GetChild(i).GetChild(0), so a click both filters
            // the list and moves the highlight.
            colorPickers[0].colorButton.onClick.AddListener(() => { PickerChosen(colorPickers[0].colorImage); });
            colorPickers[1].colorButton.onClick.AddListener(() => { PickerChosen(colorPickers[1].colorImage); });
            colorPickers[2].colorButton.onClick.AddListener(() => { PickerChosen(colorPickers[2].colorImage); });
        }
        else if (category == Integration.Categories.Eyes)
        {
            for (int i = 0; i < numberOfEyeColors; i++)
            {
                colorPickersParent.GetChild(i).gameObject.SetActive(true);
                colorPickers[i].color = colorsEyes[i];
            }


            colorPickersParent.GetChild(0).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                AvatarItemList.instance.SetAvatarItems(Integration.instance.GetListOfAvatarItemsByColor(Integration.Categories.Eyes, "blue"));
            });
            colorPickersParent.GetChild(1).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                AvatarItemList.instance.SetAvatarItems(Integration.instance.GetListOfAvatarItemsByColor(Integration.Categories.Eyes, "green"));
            });
            colorPickersParent.GetChild(2).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                AvatarItemList.instance.SetAvatarItems(Integration.instance.GetListOfAvatarItemsByColor(Integration.Categories.Eyes, "brown"));
            });
            colorPickers[0].colorButton.onClick.AddListener(() => { PickerChosen(colorPickers[0].colorImage); });
            colorPickers[1].colorButton.onClick.AddListener(() => { PickerChosen(colorPickers[1].colorImage); });
            colorPickers[2].colorButton.onClick.AddListener(() => { PickerChosen(colorPickers[2].colorImage); });
        }
        else if (category == Integration.Categories.NewHair)
        {
            for (int i = 0; i < numberOfHairColors; i++)
            {
                colorPickersParent.GetChild(i).gameObject.SetActive(true);
                colorPickers[i].color = colorsHair[i];
            }
            // The third hair picker covers the "other" key, so it gets a separate sprite instead
            // of the plain one.
            colorPickers[2].colorImage.sprite = otherColorPickerSprite;
            colorPickersParent.GetChild(0).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                AvatarItemList.instance.SetAvatarItems(Integration.instance.GetListOfAvatarItemsByColor(Integration.Categories.NewHair, "blond"));
            });
            colorPickersParent.GetChild(1).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                AvatarItemList.instance.SetAvatarItems(Integration.instance.GetListOfAvatarItemsByColor(Integration.Categories.NewHair, "dark"));
            });
            colorPickersParent.GetChild(2).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                AvatarItemList.instance.SetAvatarItems(Integration.instance.GetListOfAvatarItemsByColor(Integration.Categories.NewHair, "other"));
            });
            colorPickers[0].colorButton.onClick.AddListener(() => { PickerChosen(colorPickers[0].colorImage); });
            colorPickers[1].colorButton.onClick.AddListener(() => { PickerChosen(colorPickers[1].colorImage); });
            colorPickers[2].colorButton.onClick.AddListener(() => { PickerChosen(colorPickers[2].colorImage); });
        }
        else if (category == Integration.Categories.Mouths)
        {
            // Mouths is the only category using four pickers, so colorPickersParent needs at least
            // four children and colorsLips at least four colors.
            for (int i = 0; i < numberOfLipColors; i++)
            {
                colorPickersParent.GetChild(i).gameObject.SetActive(true);

                colorPickers[i].color = colorsLips[i];
            }
            colorPickersParent.GetChild(0).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                AvatarItemList.instance.SetAvatarItems(Integration.instance.GetListOfAvatarItemsByColor(Integration.Categories.Mouths, "#F76C93"));
            });
            colorPickersParent.GetChild(1).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                AvatarItemList.instance.SetAvatarItems(Integration.instance.GetListOfAvatarItemsByColor(Integration.Categories.Mouths, "#F0C1C1"));
            });
            colorPickersParent.GetChild(2).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                AvatarItemList.instance.SetAvatarItems(Integration.instance.GetListOfAvatarItemsByColor(Integration.Categories.Mouths, "#E00A55"));
            });
            colorPickersParent.GetChild(3).GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                AvatarItemList.instance.SetAvatarItems(Integration.instance.GetListOfAvatarItemsByColor(Integration.Categories.Mouths, "#6F3343"));
            });
            colorPickers[0].colorButton.onClick.AddListener(() => { PickerChosen(colorPickers[0].colorImage); });
            colorPickers[1].colorButton.onClick.AddListener(() => { PickerChosen(colorPickers[1].colorImage); });
            colorPickers[2].colorButton.onClick.AddListener(() => { PickerChosen(colorPickers[2].colorImage); });
            colorPickers[3].colorButton.onClick.AddListener(() => { PickerChosen(colorPickers[3].colorImage); });
        }

    }
   
    /// <summary>
    /// Collapses every picker's highlight image to 0×0, then grows only the clicked one to 12×12,
    /// so at most one picker shows as selected.
    /// </summary>
    public void PickerChosen(Image img)
    {
       
        for (int i = 0; i < colorPickers.Length; i++)
        {
            colorPickers[i].colorImage.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
        }
        RectTransform rect = img.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(12, 12);


    }
 
    /// <summary>
    /// Fills the list with hair items directly, skipping the picker and selection reset done by
    /// GetItemsByCategory.
    /// </summary>
    public void Test()
    {
        List<AvatarItem> items = Integration.instance.GetListOfAvatarItems(Integration.Categories.NewHair, 10, true);
        AvatarItemList.instance.SetAvatarItems(items);
    }
    /// <summary>
    /// Coroutine that puts an item on the face. It waits one frame, skips items already tracked,
    /// picks the container from the category id, and swaps the tracked entry. A list sender's
    /// thumbnail is shown at once, then the full image is downloaded. smooth waits for that
    /// download to finish; the other paths start it and continue.
    /// </summary>
    public IEnumerator  DownloadAndSetItemToFace(AvatarItem info, AvatarItemInListTemplate sender,bool smooth)
    {
        yield return null;

        timesDownloaded++;
        float ratio = 0;
      

        // Membership uses List.Contains, so it relies on AvatarItem's equality; an item already
        // present changes nothing.
        if (currentItemsOnFace.Contains(info))
        {
            print("contains");
            
        }
        else
        {
            GameObject itemOnFace = null;
            // An unrecognised category id leaves itemOnFace null, and the next access throws.
            if (info.category_id == (int)Integration.Categories.Faces)
            {
                itemOnFace = faceContainer;

            }
            else if (info.category_id == (int)Integration.Categories.Noses)
            {

                itemOnFace = noseContainer;
            }
            else if (info.category_id == (int)Integration.Categories.Eyes)
            {

                itemOnFace = eyesContainer;

            }
            else if (info.category_id == (int)Integration.Categories.Mouths)
            {

                itemOnFace = mouthContainer;
            }
            else if (info.category_id == (int)Integration.Categories.EyeBrows)
            {
                itemOnFace = eyeBrowContainer;
            }
            else if(info.category_id==(int)Integration.Categories.NewHair)
            {

                itemOnFace = hairContainer;
            }
            if (info.category_id != (int)Integration.Categories.Faces)
            {
                // Reparenting with worldPositionStays false makes the later localPosition relative
                // to the face image. The face container itself is not moved.
                itemOnFace.GetComponent<Transform>().SetParent(faceParent.GetComponent<Transform>(), false);
            }

            // The container's previous item is removed from the tracked list before the new one is
            // recorded, so replacing a part does not leave the old part in the submission.
            if (itemOnFace.GetComponent<ItemInfo>().avatarItemInfo != null)
            {
                if (currentItemsOnFace.Contains(itemOnFace.GetComponent<ItemInfo>().avatarItemInfo))
                {
                    currentItemsOnFace.Remove(itemOnFace.GetComponent<ItemInfo>().avatarItemInfo);

                }
            }
            else
            {
                print("is null");
            }
            itemOnFace.GetComponent<ItemInfo>().avatarItemInfo = info;
            currentItemsOnFace.Add(info);

            // Equality fires only on the third call, so resources are unloaded once per component
            // lifetime, not every third download.
            if (timesDownloaded == 3)
            {
                Resources.UnloadUnusedAssets();
            }
            // With a list sender, its already loaded thumbnail texture is shown right away so the
            // part appears before the full download completes.
            if (sender != null)
            {
                Texture2D texture = sender.GetComponent<AvatarItemInListTemplate>().itemImage.sprite.texture;
                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(50, 50));
                itemOnFace.GetComponent<Image>().sprite = sp;
                if (info.category_id != (int)Integration.Categories.Faces)
                {
                    float faceHeight = faceParent.GetComponent<Image>().rectTransform.rect.height;
                    ratio = faceHeight / 800;
                    itemOnFace.GetComponent<Image>().rectTransform.sizeDelta = new Vector2((float)info.width * ratio, (float)info.height * ratio);
                }
                
                Vector3 pos = new Vector3((info.coordinates.pos_x ) * ratio, (-info.coordinates.pos_y ) * ratio, 0);
                if (info.category_id != (int)Integration.Categories.Faces)
                {
                    itemOnFace.GetComponent<Transform>().localPosition = pos;
                }

            }
            // Smooth waits for the download to finish before sizing runs. The other paths start
            // the download and continue at once.
            if (smooth)
            {
                yield return StartCoroutine(SpriteParser.instance.DownloadImgToImageComponentSmooth(info.img, itemOnFace.GetComponent<Image>()));
            }
           else if (downloadingItem)
            {
                StopCoroutine(itemDownloadRoutine);
                itemDownloadRoutine = SpriteParser.instance.DownloadImgToImageComponent(info.img, itemOnFace.GetComponent<Image>());
                StartCoroutine(itemDownloadRoutine);
            }
            else
            {
                itemDownloadRoutine = SpriteParser.instance.DownloadImgToImageComponent(info.img, itemOnFace.GetComponent<Image>());
                StartCoroutine(itemDownloadRoutine);
            }
            // Parts are scaled against an 800-unit reference face height. With a face 400 high,
            // ratio is 0.5, so an item 200×100 becomes 100×50.
            if (info.category_id != (int)Integration.Categories.Faces)
            {
                float faceHeight = faceParent.GetComponent<Image>().rectTransform.rect.height;
                ratio = faceHeight / 800;
                itemOnFace.GetComponent<Image>().rectTransform.sizeDelta = new Vector2((float)info.width * ratio, (float)info.height * ratio);
            }
            
            // The stored y is negated when converted to a local position. With ratio 0.5 and
            // coordinates (40, 60), the part is placed at (20, -30). For faces ratio stays 0, but
            // the position is not applied.
            Vector3 pos1 = new Vector3((info.coordinates.pos_x ) * ratio, (-info.coordinates.pos_y ) * ratio, 0);
            if (info.category_id != (int)Integration.Categories.Faces)
            {
                itemOnFace.GetComponent<Transform>().localPosition = pos1;
            }

        }
    }
    /// <summary>
    /// Loads a bundled image by item id into the given Image, waits for it, then sizes, places and
    /// records the item. Unlike the download path, it adds to the tracked list without removing the
    /// container's previous entry.
    /// </summary>
    public IEnumerator LoadImageFromResourcesAndSet(AvatarItem info, Image img)
    {
       
        yield return StartCoroutine(SpriteParser.instance.LoadImageFromResourcesAsync((int)info.id, img));
        float faceHeight = faceParent.GetComponent<Image>().rectTransform.rect.height;
        float ratio = faceHeight / 800;
       
        ScaleItemToScreenSize(info,img);
        SetItemPosition(info,img.GetComponent<Transform>(),ratio);
        img.GetComponent<ItemInfo>().avatarItemInfo = info;
        currentItemsOnFace.Add(info);
        
    }
  
    /// <summary>
    /// Faces keep their own size; every other part gets width and height times faceHeight/800.
    /// </summary>
    public void ScaleItemToScreenSize(AvatarItem info,Image img)
    {
        if (info.category_id != (int)Integration.Categories.Faces)
        {
            float faceHeight = faceParent.GetComponent<Image>().rectTransform.rect.height;
            float ratio = faceHeight / 800;
            
            img.rectTransform.sizeDelta = new Vector2((float)info.width * ratio, (float)info.height * ratio);

        }
    }
    /// <summary>
    /// The caller supplies the ratio; faces are never moved, whatever it is.
    /// </summary>
    public void SetItemPosition(AvatarItem info,Transform imgTransform,float ratio)
    {
        Vector3 pos = new Vector3((info.coordinates.pos_x ) * ratio, (-info.coordinates.pos_y ) * ratio, 0);
        if (info.category_id != (int)Integration.Categories.Faces)
        {
            imgTransform.localPosition = pos;
        }
    }
    /// <summary>
    /// Puts an item on the face right away using the list entry's thumbnail, with no download. It
    /// does nothing until the sender reports its image as downloaded.
    /// </summary>
    public void SetItemToFace(AvatarItem info, AvatarItemInListTemplate sender)
    {
        float ratio = 0;
        if (!sender.imageDownloaded)
        {
            return;
        }
        // The duplicate check uses sender.itemInfo, while routing and the recorded entry use info,
        // so the two are expected to be the same item.
        if (currentItemsOnFace.Contains(sender.itemInfo))
        {
            Debug.Log("contains");

        }
        else
        {
            
            GameObject itemOnFace = null;
            if (info.category_id == (int)Integration.Categories.Faces)
            {
                itemOnFace = faceContainer;

            }
            else if (info.category_id == (int)Integration.Categories.Noses)
            {

                itemOnFace = noseContainer;
            }
            else if (info.category_id == (int)Integration.Categories.Eyes)
            {

                itemOnFace = eyesContainer;

            }
            else if (info.category_id == (int)Integration.Categories.Mouths)
            {

                itemOnFace = mouthContainer;
            }
            else if (info.category_id == (int)Integration.Categories.EyeBrows)
            {
                itemOnFace = eyeBrowContainer;
            }
            else if (info.category_id == (int)Integration.Categories.NewHair)
            {

                itemOnFace = hairContainer;
            }
            if (info.category_id != (int)Integration.Categories.Faces)
            {
                itemOnFace.GetComponent<Transform>().SetParent(faceParent.GetComponent<Transform>(), false);
            }
            // The container's Image is enabled here in case it was disabled before.
            itemOnFace.GetComponent<Image>().enabled = true;
            if (itemOnFace.GetComponent<ItemInfo>().avatarItemInfo != null)
            {
                if (currentItemsOnFace.Contains(itemOnFace.GetComponent<ItemInfo>().avatarItemInfo))
                {
                    currentItemsOnFace.Remove(itemOnFace.GetComponent<ItemInfo>().avatarItemInfo);
                }
            }
            
            itemOnFace.GetComponent<ItemInfo>().avatarItemInfo = info;
            // A new texture is filled by copying the thumbnail's pixels, starting at the source
            // texture's origin and sized to the sprite's rect. GetPixels needs the source texture
            // to be readable.
            int x = (int)sender.GetComponent<AvatarItemInListTemplate>().itemImage.sprite.rect.width;
            int y = (int)sender.GetComponent<AvatarItemInListTemplate>().itemImage.sprite.rect.height;
            Texture2D texture = new Texture2D(x, y);
            texture.SetPixels(0, 0, x, y, sender.GetComponent<AvatarItemInListTemplate>().itemImage.sprite.texture.GetPixels(0, 0, x, y));
            texture.Apply();
            Sprite sp = Sprite.Create(texture, new Rect(0, 0, x, y), new Vector2(50, 50));

            itemOnFace.GetComponent<Image>().sprite = sp;
            if (info.category_id != (int)Integration.Categories.Faces)
            {
                float faceHeight = faceParent.GetComponent<Image>().rectTransform.rect.height;
                ratio = faceHeight / 800;


                itemOnFace.GetComponent<Image>().rectTransform.sizeDelta = new Vector2((float)info.width * ratio, (float)info.height * ratio);
            }
            Vector3 pos = new Vector3((info.coordinates.pos_x) * ratio, (-info.coordinates.pos_y ) * ratio, 0);
            if (info.category_id != (int)Integration.Categories.Faces)
            {
                itemOnFace.GetComponent<Transform>().localPosition = pos;
            }
            // The sender's item is the one added, which matches the Contains check above.
            currentItemsOnFace.Add(sender.itemInfo);


        }
    }
    void ClearSelectedItems()
    {
        // Destroys each stored object; the list itself keeps its references.
        foreach (GameObject o in selectedItemsList)
        {
            Destroy(o);
        }
    }
    void ClearItemsOnFace()
    {

    }
    public void DeleteItem(int id)
    {

    }
    /// <summary>
    /// Turns each item on the face into a category id and item id pair. These are posted with the
    /// user id as a new avatar; an empty list still posts.
    /// </summary>
    public void SubmitAvatar()
    {
        List<PostAvatarItem> items = new List<PostAvatarItem>();
        foreach(AvatarItem item in currentItemsOnFace)
        {
            PostAvatarItem i = new PostAvatarItem();
            i.category_id = (int)item.category_id;
            i.item_id = (int)item.id;
            items.Add(i);
        }
        PostAvatar avatar = new PostAvatar(Integration.instance.usercid, items);
        StartCoroutine(Integration.instance.PostAvatar(avatar));
    }
    /// <summary>
    /// Same mapping as SubmitAvatar, but sent with PostAvatarChange; InitFromPortfolio binds submit
    /// to this method.
    /// </summary>
    public void SubmitAvatarFromPortfolio()
    {
        List<PostAvatarItem> items = new List<PostAvatarItem>();
        foreach (AvatarItem item in currentItemsOnFace)
        {
            PostAvatarItem i = new PostAvatarItem();
            i.category_id = (int)item.category_id;
            i.item_id = (int)item.id;
            items.Add(i);
        }
        PostAvatar avatar = new PostAvatar(Integration.instance.usercid, items);
        StartCoroutine(Integration.instance.PostAvatarChange(avatar));
    }
}
