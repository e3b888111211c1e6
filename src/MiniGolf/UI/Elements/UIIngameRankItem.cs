namespace MiniGolf.UI.Elements
{
    using UnityEngine;
    using UnityEngine.UI;

    public class UIIngameRankItem : MonoBehaviour
    {
        [SerializeField] private Text tfName;
        [SerializeField] private Text tfScore;
        [SerializeField] private Text tfPosition;
        [SerializeField] private GameObject playerHighlight;
        [SerializeField] private GameObject holeCompletedMark;
        [SerializeField] private GameObject quittedMark;

        public void Setup(string displayName, bool isThePlayer)
        {
            tfName.text = CoreUserDetails.BuildDisplayName(displayName);
            playerHighlight.SetActive(isThePlayer);
            holeCompletedMark.SetActive(false);
            quittedMark.SetActive(false);
        }

        public void UpdatePosition(int score, int position, bool holeCompleted)
        {
            tfScore.text = score.ToString();
            tfPosition.text = position.ToString();
            holeCompletedMark.SetActive(holeCompleted);
        }

        public void SetAsQuitted()
        {
            quittedMark.SetActive(true);
            tfPosition.text = "-";
        }
    }
}
