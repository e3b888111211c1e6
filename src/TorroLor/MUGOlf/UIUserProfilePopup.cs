/*
 * Fills a profile popup for one of two sources: the local player, from PlayerData, or another
 * user, from a received golf.user_data record. Each show resets the header and content and sets
 * the scrollbar value back to 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TorroLor.MUGOlf
{
    public class UIUserProfilePopup : UIPopup
    {
        [Header("SubComponents")]
        [SerializeField]
        private UIUserDataContent UserDataContent;

        [SerializeField]
        private UIUserDataHeader UserDataHeader;

        [SerializeField]
        private Scrollbar scrollbar;

        private TerrainType[] clubTypes = new TerrainType[]
        {TerrainType.Grass,
         TerrainType.Sand,
         TerrainType.Ice};

        /// <summary>
        /// Fill the PlayerData
        /// </summary>
        public void FillPlayerEnhanched()
        {
            this.UserDataHeader.FillData(PlayerData.Instance.ActivityDetails, PlayerData.Instance.CoreDetails);
            // The local player's equipped items are not passed, so the content receives null for
            // them.
            this.UserDataContent.FillData(PlayerData.Instance.ActivityDetails, null);
        }

        /// <summary>
        /// Fill with the user data submitted
        /// </summary>
        /// <param name="userData">User data to be filled in</param>
        public void FillEnhanched(golf.user_data userData)
        {
            // A fresh details object is built on each call from the user record, and the
            // PlayerData instance is not used.
            GameActivityUserDetails gameActivityUserDetails = new GameActivityUserDetails();
            gameActivityUserDetails.OnUserInfoResponse(userData);
            var coreDetails = new CoreUserDetails(userId: userData.user_id, displayName: userData.display_name);
            this.UserDataHeader.FillData(gameActivityUserDetails, coreDetails);
            this.UserDataContent.FillData(gameActivityUserDetails, userData.equipped_items);
        }


        #region BaseClass
        protected override void InvokeShowStart()
        {
            base.InvokeShowStart();
            this.UserDataContent.ResetData();
            this.UserDataHeader.ResetData();
            this.scrollbar.value = 0;
        }
        #endregion
    }
}
