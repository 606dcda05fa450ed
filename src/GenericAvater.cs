/*
 * Pooled avatar that tweens itself in and out of view and skins its head and body meshes with
 * textures from a downloaded asset bundle. Show activates the object, scales it to full size and
 * passes the content URL and version to AssetBundleManager's download coroutine, together with
 * this gameObject. BundleLoaded passes a bundle to ApplyBundle, which pulls two named textures and
 * hands them to AvaterLoadedFromServer to set on the cached material instances.
 */
using DG.Tweening;
using MyAssetBundles;
using System;
using UnityEngine;

public class GenericAvater : PoolObject
{
    public Animator myAnimator;//For animation that always inside of avater

    public Transform parentHead;
    public Transform parentNeck;
    public Transform parentLowerPart;

    public string ownerPlayerID = string.Empty;//for multiplayer purpose - opponent avater

    public SkinnedMeshRenderer objHead;
    public SkinnedMeshRenderer objBody;

    public FontSelector txtName;
    public GameObject objName;

    Material matHead;
    Material matBody;
    AssetBundle bundle;

    AvaterComponent avaterComponent;


    private WWW www;

    protected override void Started()
    {
        matHead = objHead.material;
        matBody = objBody.material;
        HideName();
    }

    public void Show(AldaRex.PR_Avater avater)
    {
        Debug.Log("Showing Generic avater : " + avater.content_url);
        gameObject.SetActive(true);
        // Grows to full scale over half a second, the reverse of the shrink started by Hide.
        transform.DOScale(1f, 0.5f).SetEase(Ease.OutQuart);
        // SetActive must come first, because LoadAvaterFromServer starts no download while the
        // object is inactive.
        LoadAvaterFromServer(avater);
        HideName();
    }

    public void Show(string contentURL, int version)
    {
        Debug.Log("Showing Generic avater : " + contentURL);
        gameObject.SetActive(true);
        transform.DOScale(1f, 0.5f).SetEase(Ease.OutQuart);
        LoadAvaterFromServer(new AldaRex.PR_Avater(contentURL, version));
        HideName();
    }

    public void ShowName(string strName)
    {
        objName.SetActive(true);
        // Resetting to zero makes the label grow from nothing every time, even if it was already
        // visible.
        objName.transform.localScale = Vector3.zero;
        objName.transform.DOScale(1f, 0.5f).SetEase(Ease.OutQuart);
        txtName.SetText(strName, false, ELanguage.None, false);
    }

    public void HideName()
    {
        objName.SetActive(false);
    }

    public void Hide()
    {
        // Clears the owner so a pooled avatar does not stay linked to the previous player.
        ownerPlayerID = string.Empty;
        // Deactivation waits for the shrink tween to finish, so the object stays active for the
        // half-second animation.
        transform.DOScale(0f, 0.5f).SetEase(Ease.OutQuart).OnComplete(onHided);
    }

    void onHided()
    {
        gameObject.SetActive(false);
    }

    public void Initialise(AvaterComponent avaterComponent)
    {
        this.avaterComponent = avaterComponent;
    }

    /// <summary>
    /// For plyer to play It's own animations
    /// </summary>
    public void PlayAvaterAnimation(string animationType)
    {
    }

    public void AvaterLoadedFromServer(Texture2D[] texArrays)
    {
        Texture2D texHead = null;
        Texture2D texBody = null;

        // A null or empty array leaves both textures null, so the materials keep their current
        // textures; one element sets the head texture only.
        if (texArrays != null)
        {
            if (texArrays.Length >= 2)
            {
                texHead = texArrays[0];
                texBody = texArrays[1];
            }
            else if (texArrays.Length >= 1)
            {
                texHead = texArrays[0];
            }
        }

        if (texHead != null)
        {            
            // If Started has not yet run, matHead is null and this throws; the catch takes the
            // renderers' materials and retries the assignment.
            try
            {
                matHead.mainTexture = texHead;
                matBody.mainTexture = texHead;
            }
            catch (Exception e)
            {
                if (objHead != null && objBody != null)
                {
                    matHead = objHead.material;
                    matBody = objBody.material;
                    matHead.mainTexture = texHead;
                    matBody.mainTexture = texHead;
                }
                else
                    Debug.Log(e.Message);
            }
        }
    }

    public void LoadAvaterFromServer(AldaRex.PR_Avater avater)
    {
        if (avater.content_url == string.Empty)
            return;

        // Unity cannot start a coroutine on an inactive object, so an inactive avatar skips the
        // download.
        if (this.gameObject.activeSelf)
            StartCoroutine(AssetBundleManager.downloadAssetBundle(avater.content_url, avater.version, gameObject));
    }

    void BundleLoaded(AssetBundle bundle)
    {
        ApplyBundle(bundle);
    }

    void ApplyBundle(AssetBundle bundle)
    {
        Texture2D texHead = null;
        Texture2D texBody = null;
        if (bundle == null)
        {
            // A missing bundle shows an error toast, and the null textures passed on below leave
            // the materials unchanged.
            ToastBox.instance.Show("ID_BundleCantLoad", false);
        }
        else
        {
            // Textures are found by these asset names inside the bundle; a missing name gives
            // null.
            texHead = (Texture2D)bundle.LoadAsset("001_Head", typeof(Texture2D));
            texBody = (Texture2D)bundle.LoadAsset("002_Components", typeof(Texture2D));
        }
        AvaterLoadedFromServer(new Texture2D[] { texHead, texBody });
    }
}
