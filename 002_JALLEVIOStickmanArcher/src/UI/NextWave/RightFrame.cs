/*
 * Shows the end-of-map summary on the next-wave dialog and pays its base reward, with a rewarded
 * ad that pays the same reward once more. Set computes the gem and gold amounts, grants them at
 * once, advances the player's current map index and shows the name of the newly unlocked map. If
 * the player watches the ad, the completed handler grants the same amounts again and the labels
 * switch to the doubled totals. Like LeftFrame, it sets the shared static
 * DialogNextWave.IsShowVideosAds flag, so starting either ad locks all of the dialog's buttons.
 */
using System.Collections;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Shop;
using JALLEVIO.StickmanArcher.Firebase;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Manager;
using CodeStage.AntiCheat.ObscuredTypes;
using EasyMobile;
using Archon.SwissArmyLib.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Archon.SwissArmyLib.Coroutines;

namespace JALLEVIO.StickmanArcher.UI.NextWave
{
    public class RightFrame : MonoBehaviour
    {
        [SerializeField] private Text labelUnlockMap;
        [SerializeField] private Text valueCurrentWave;
        [SerializeField] private Text valueMonsterKill;

        [SerializeField] private Text valueGemReceive;
        [SerializeField] private Text valueGoldReceive;

        [SerializeField] private Button buttonDoubleClaim;

        private bool playerClickDoubleClaim;

        /// <summary>
        /// These base amounts are saved by Set so that the ad handler can pay them a second time.
        /// </summary>
        private int gem_receive;

        private int gold_receive;

        private void OnDisable()
        {
            Dispose();
        }

        /// <summary>
        /// Clears every label, restores the button and unsubscribes the ad events, so ads that
        /// finish after the dialog closes pay nothing here.
        /// </summary>
        private void Dispose()
        {
            buttonDoubleClaim.gameObject.SetActive(true);
            labelUnlockMap.text = string.Empty;
            valueCurrentWave.text = string.Empty;
            valueMonsterKill.text = string.Empty;
            valueGemReceive.text = string.Empty;
            valueGoldReceive.text = string.Empty;

            buttonDoubleClaim.onClick.RemoveAllListeners();
          
            Advertising.RewardedAdCompleted -= Advertising_RewardedAdCompleted;
            Advertising.RewardedAdSkipped -= Advertising_RewardedAdSkipped;
        }

        public void DisableButton()
        {
            buttonDoubleClaim.gameObject.SetActive(false);
        }

        public void Set() 
        {
            gem_receive = Formula.CalculateGemEndBattle();
            gold_receive = CalculateGoldReceive();
            buttonDoubleClaim.interactable = true;

            // Rich-text color tags tint the wave number and the kill count.
            this.valueCurrentWave.text = ": <color=#1599ff>" + BattleManager.Instance.CurrentWave + "</color>";
            this.valueMonsterKill.text = ": <color=#ff4040>" +BattleManager.Instance.CountMonsterDie + "</color>";

            this.valueGemReceive.text = gem_receive.ToString();
            this.valueGoldReceive.text = gold_receive.ToString();

            // The base reward is paid when the summary is shown, before any ad, so each Set call
            // pays it again.
            Currency currency = new Currency(gold_receive, gem_receive);
            Player.Instance.ReceiveCurrency(currency);

            // Every Set advances the map index by one, and the label then names the map just
            // reached.
            Player.Instance.IndexCurrentMap += 1;

            labelUnlockMap.text = LocalizeKey.Common.GetMapName(Player.Instance.IndexCurrentMap);

            // The handlers are removed before any add so they never stack. They are added only on
            // click, so LeftFrame's ad does not trigger this payout.
            Advertising.RewardedAdCompleted -= Advertising_RewardedAdCompleted;
            Advertising.RewardedAdSkipped -= Advertising_RewardedAdSkipped;

            if(Advertising.IsRewardedAdReady())
            {
                buttonDoubleClaim.gameObject.SetActive(true);
                buttonDoubleClaim.onClick.AddListener(() =>
                {
                    if (!DialogNextWave.IsShowVideosAds)
                        DialogNextWave.IsShowVideosAds = true;

                    FireBaseManager.PressNormalReward_NextStageDialog();
                    playerClickDoubleClaim = true;
                    Player.Instance.IsShowingAds = true;
                    Advertising.RewardedAdCompleted += Advertising_RewardedAdCompleted;
                    Advertising.RewardedAdSkipped += Advertising_RewardedAdSkipped;
                    // Hidden before the ad plays so that a second click cannot subscribe the
                    // handlers twice.
                    buttonDoubleClaim.gameObject.SetActive(false);
                    Advertising.ShowRewardedAd();
                });
            }
            else
            {
                buttonDoubleClaim.gameObject.SetActive(false);
            }
            this.StartBetterCoroutineLinked(WaitShowVideosAds(), UpdateLoop.Update);
        }

        /// <summary>
        /// Polls the shared flag each frame. Once either frame starts an ad, it disables this
        /// button and every button on the dialog.
        /// </summary>
        private IEnumerator WaitShowVideosAds()
        {
            while (!DialogNextWave.IsShowVideosAds)
            {
                yield return null;
            }

            this.buttonDoubleClaim.interactable = false;
            UIBattleManager.Instance.NextWaveDialog.DisableAllButton();
        }

        /// <summary>
        /// A skipped ad pays nothing extra and only clears the ad-showing flag.
        /// </summary>
        private void Advertising_RewardedAdSkipped(RewardedAdNetwork arg1, AdPlacement arg2)
        {
            Player.Instance.IsShowingAds = false;
        }

        private void Advertising_RewardedAdCompleted(RewardedAdNetwork arg1, AdPlacement arg2)
        {
            PlayerSeeVideoAds();
        }

        /// <summary>
        /// Pays gold_receive and gem_receive a second time, so together with the payment from Set
        /// the player ends up with double. For example, 300 gold and 10 gems from Set show as 600
        /// and 20 after the ad.
        /// </summary>
        private void PlayerSeeVideoAds()
        {
           Currency currency = new Currency(gold_receive, gem_receive);
           Player.Instance.ReceiveCurrency(currency);
           Player.Instance.IsShowingAds = false;

           this.valueGemReceive.text = (gem_receive * 2).ToString();
           this.valueGoldReceive.text = (gold_receive * 2).ToString();
        }

        /// <summary>
        /// Multiplies each monster type's kill count by its gold constant and sums the results. For
        /// example, 3 type-A kills and 2 type-B kills give 3*GOLD_KILL_MONSTER_A +
        /// 2*GOLD_KILL_MONSTER_B, and no kills give 0.
        /// </summary>
        private int CalculateGoldReceive()
        {
            int gold = 0;

            gold += Constant.GOLD_KILL_MONSTER_A * BattleManager.Instance.CountMonster_A_Die;
            gold += Constant.GOLD_KILL_MONSTER_B * BattleManager.Instance.CountMonster_B_Die;
            gold += Constant.GOLD_KILL_MONSTER_C * BattleManager.Instance.CountMonster_C_Die;
            gold += Constant.GOLD_KILL_MONSTER_D * BattleManager.Instance.CountMonster_D_Die;
            gold += Constant.GOLD_KILL_MONSTER_E * BattleManager.Instance.CountMonster_E_Die;

            return gold;
        }
    }
}
