/*
 * On Awake, shortens the attached RectTransform's height by 94 units when UIManager reports an
 * iPhone X.
 */
using UnityEngine;

namespace TorroLor.MUGOlf
{
    public class UIRatioAdapter : MonoBehaviour
    {
        private void Awake()
        {
            RectTransform rectTransform = GetComponent<RectTransform>();

            if (UIManager.IsIPhoneX())
            {
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.y - 94);
            }
        }
    }
}
