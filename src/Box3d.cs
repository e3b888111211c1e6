using System.Collections;
using UnityEngine;

/// <summary>
/// The 3D chest on the open-box page: shows the model of its category (child named after it),
/// opens on tap and is where dealt cards start from.
/// </summary>
public class Box3d : MonoBehaviour
{
    public Transform SpawnStartTr;

    [SerializeField]
    private Animation anim;
    [SerializeField]
    private GameObject destroyEffect;

    private UIOpenBoxPage page;
    private GameObject model;

    public void SetPage(UIOpenBoxPage openBoxPage)
    {
        page = openBoxPage;
    }

    public void Setup(BoxCategory category)
    {
        model = null;
        foreach (Transform child in transform)
        {
            bool isModel = child.name == category.ToString();
            if (child == SpawnStartTr || (destroyEffect != null && child == destroyEffect.transform))
            {
                continue;
            }
            child.gameObject.SetActive(isModel);
            if (isModel)
            {
                model = child.gameObject;
            }
        }
        if (destroyEffect != null)
        {
            destroyEffect.SetActive(false);
        }
        if (anim != null)
        {
            anim.Play("Box@Appear");
        }
        GameAudioManager.Instance.PlaySound("menu_box_appear");
    }

    public void OnTap()
    {
        if (page == null || page.IsBoxOpened())
        {
            return;
        }
        page.OpenBox();
    }

    public void OnSpawn()
    {
        if (anim != null)
        {
            anim.Play("Box@Open");
        }
        GameAudioManager.Instance.PlaySound("menu_box_open");
    }

    public void DestroyWithEffect()
    {
        StartCoroutine(DestroyWithEffectCoroutine());
    }

    IEnumerator DestroyWithEffectCoroutine()
    {
        if (destroyEffect != null)
        {
            destroyEffect.SetActive(true);
        }
        yield return new WaitForSeconds(0.25f);
        if (model != null)
        {
            model.SetActive(false);
        }
        gameObject.SetActive(false);
    }
}
