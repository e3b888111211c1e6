/*
 * Puts a string in a UI text label and resizes a target rect horizontally to fit it: the label's
 * preferred width plus a margin, capped at the label rect's own width plus that margin.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniGolf.UI
{
	public class UITextAutoFit : MonoBehaviour 
	{

		[SerializeField]
		private Text tfLabel;
		[SerializeField]
        private RectTransform tfLabelTransform;
		[SerializeField]
		private RectTransform targetTransform;
		[SerializeField]
		private float extraMargin = 25;

		public void SetupAndTranslate(string tag)
		{
			Setup(LocalizationManager.Instance.GetLocaleString(tag));	
		}

		public void Setup(string label)
		{
			tfLabel.text = label; 

			float prefWidth = tfLabel.preferredWidth;
            float labelTransformWidth = tfLabelTransform.sizeDelta.x;
			float finalWidth = 0;

			// With margin 25 and a label rect 200 wide, a preferred width of 300 gives 225 and one
			// of 150 gives 175.
			if(prefWidth > labelTransformWidth)
			{
                finalWidth = labelTransformWidth + extraMargin;
			}else
			{
                finalWidth = prefWidth + extraMargin;
			}

			targetTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, finalWidth);
		}
	}

}
