/*
 * Runs the hero-purchase screen. Four buttons buy a random hero with gem or gold, either paid or
 * as a free claim gated by an external timer, and a fifth opens the hero list. Paid and free
 * purchases draw a base hero and a level from a schedule keyed on a persisted counter that cycles
 * through 0 to 20. The draw then rerolls the base when it would repeat the two most recent picks,
 * caps the upgrade value, plays a card reveal and hands the hero to Player. Show wires the button
 * listeners and timer subscriptions, and OnDisable tears them down through Dispose, so the two
 * must stay paired. Until the buy-hero tutorial is complete, a tutorial panel takes the place of
 * the free buttons and grants a fixed hero.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using Archon.SwissArmyLib.Coroutines;
using Archon.SwissArmyLib.Utils;
using JALLEVIO.StickmanArcher.Data;
using JALLEVIO.StickmanArcher.Data.Base;
using JALLEVIO.StickmanArcher.Firebase;
using JALLEVIO.StickmanArcher.Helper;
using JALLEVIO.StickmanArcher.Info;
using JALLEVIO.StickmanArcher.Manager;
using JALLEVIO.StickmanArcher.Sound;
using JALLEVIO.StickmanArcher.Tutorials;
using JALLEVIO.StickmanArcher.UI.AlertCommon;
using JALLEVIO.StickmanArcher.UI.HeroList;
using Utilities;
using CodeStage.AntiCheat.ObscuredTypes;
using DailyReward;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

#endregion

namespace JALLEVIO.StickmanArcher.UI.BuyHero
{
	/// <summary>
	/// Relies on the show and close animation events inherited from UISystemScreen. The listeners
	/// that Show hangs on OnStartAnimationClose and OnFinishAnimationShow drive the timer
	/// subscriptions and the tutorial.
	/// </summary>
	public class BuyHeroScreen : UISystemScreen
	{
		/// <summary>
		/// ObscuredPrefs key under which the gem purchase counter survives restarts. Show reads it
		/// and the CountBuyGem setter writes it.
		/// </summary>
		private const string PREF_COUNT_BUY_GEM = "Count_Buy_Gem";

		/// <summary>
		/// ObscuredPrefs key for the gold purchase counter, used the same way as the gem key.
		/// </summary>
		private const string PREF_COUNT_BUY_GOLD = "Count_Buy_Gold";

		/// <summary>
		/// AnimationShowCardSuccess polls this effect, and the gem one below, to time the reveal.
		/// It waits for the GameObject to become active before showing the card, then waits for
		/// playback to stop before closing the panel.
		/// </summary>
		[SerializeField]
		private ParticleSystem effectMoThe_Gold;

		[SerializeField]
		private ParticleSystem effectMothe_Gem;

		/// <summary>
		/// Per-currency reveal objects. ComplateAnim activates them after the card jump, and both
		/// the reveal coroutine and Dispose deactivate them.
		/// </summary>
		[SerializeField]
		private GameObject animatorBuyHeroGold;

		[SerializeField]
		private GameObject animatorBuyHeroGem;

		[SerializeField]
		private Animator animatorCard;

		/// <summary>
		/// Overlay that stays active for the whole reveal, from the card jump until the particle
		/// effect stops.
		/// </summary>
		[SerializeField]
		private GameObject panelBuyHeroSuccess;

		/// <summary>
		/// Card that shows the drawn hero. The hero-list button hides only its Canvas, so the card
		/// keeps its state while the list covers it.
		/// </summary>
		[SerializeField]
		private CardHeroSuccess cardSuccess;

		[SerializeField]
		private Sprite spriteCardGem;

		[SerializeField]
		private Sprite spriteCardGold;

		/// <summary>
		/// Card image that jumps from the currency-specific start position to the centre before the
		/// reveal.
		/// </summary>
		[SerializeField]
		private Image cardMove;

		[SerializeField]
		private Vector3 position_card_gold;

		[SerializeField]
		private Vector3 position_card_gem;

		[SerializeField]
		private Button buttonBuyGem;

		[SerializeField]
		private Button buttonBuyGold;

		[SerializeField]
		private Button buttonBuyGemFree;

		[SerializeField]
		private Button buttonBuyGoldFree;

		[SerializeField]
		private Button buttonHeroList;

		[SerializeField]
		private Text labelValueBuyGem;

		[SerializeField]
		private Text labelValueBuyGold;

		[SerializeField]
		private Text labelTimeCounterFreeGem;

		[SerializeField]
		private Text labelTimeCounterFreeGold;

		/// <summary>
		/// Toggled in pairs. OnCanClaim_FreeGem and OnCanClaim_FreeGold always set the paid overlay
		/// and the free overlay of one currency to opposite states.
		/// </summary>
		[SerializeField]
		private ButtonDisable disableGem;

		[SerializeField]
		private ButtonDisable disableGold;

		[SerializeField]
		private ButtonDisable disableGemFree;

		[SerializeField]
		private ButtonDisable disableGoldFree;

		/// <summary>
		/// Prices copied from Constant in Show and zeroed in Dispose. The paid purchase checks and
		/// deductions read these fields, not the constants.
		/// </summary>
		private int totalGemBuyHero;

		private int totalGoldBuyHero;

		private bool hasNetWork = true;

		/// <summary>
		/// Backing fields for the counters, serialized read-only so the inspector shows them. Show
		/// loads them straight from prefs, bypassing the setters.
		/// </summary>
		[SerializeField]
		[ReadOnly]
		private int countGemHero;

		[SerializeField]
		[ReadOnly]
		private int countGoldHero;

		/// <summary>
		/// Base names of every hero drawn for this currency during the screen's lifetime, in order.
		/// CheckHero_Gem_With_Base reads the last two entries to avoid a third repeat. The list
		/// lives only in memory and is cleared in OnDestroy.
		/// </summary>
		private List<string> baseHeroBuyWithGem = new List<string>();

		private List<string> baseHeroBuyWithGold = new List<string>();

		/// <summary>
		/// Tutorial panel instantiated by Show. OnDisable and CompleteTutorialBuyHero destroy it.
		/// </summary>
		private PanelTutorialBuyHero panelTutorialBuyHero;

		/// <summary>
		/// Setting stores the value, wraps anything above 20 to 0 and persists it, so ++ on 20
		/// stores 0. The first draw after a fresh install therefore uses count 1, and later cycles
		/// run 0 to 20, which is 21 draws per cycle.
		/// </summary>
		private int CountBuyGem
		{
			get { return countGemHero; }
			set
			{
				countGemHero = value;
				if (countGemHero > 20) countGemHero = 0;
				ObscuredPrefs.SetInt(PREF_COUNT_BUY_GEM, countGemHero);
			}
		}

		/// <summary>
		/// Follows the same wrap-and-persist rule as CountBuyGem, for gold purchases.
		/// </summary>
		private int CountBuyGold
		{
			get { return countGoldHero; }
			set
			{
				countGoldHero = value;
				if (countGoldHero > 20) countGoldHero = 0;
				ObscuredPrefs.SetInt(PREF_COUNT_BUY_GOLD, countGoldHero);
			}
		}

		/// <summary>
		/// Tears down everything Show set up. Dispose removes the button listeners and hides the
		/// reveal objects, and any tutorial panel still open is destroyed so the next Show can
		/// create a fresh one.
		/// </summary>
		public override void OnDisable()
		{
			base.OnDisable();

			hasNetWork = false;

			Dispose();
			if (panelTutorialBuyHero != null)
			{
				Destroy(panelTutorialBuyHero.gameObject);
			}
		}

		// ReSharper disable Unity.PerformanceAnalysis
		private void OnDestroy()
		{
			// Drops the repeat-check histories. They are never saved, so rerolling starts over
			// with each new instance.
			if (!baseHeroBuyWithGem.IsNullOrEmpty()) baseHeroBuyWithGem.Clear();
			if (!baseHeroBuyWithGold.IsNullOrEmpty()) baseHeroBuyWithGold.Clear();
		}

		/// <summary>
		/// Polls at each end of frame until the free-gold timer reports that it is initialized,
		/// then runs the callback. CheckFreeGold uses it to delay its subscription.
		/// </summary>
		private IEnumerator WaitForInitTimer_GoldFree(Action callBack)
		{
			while (!BuyHeroFreeGold.Instance.IsInitalized)
			{
				yield return BetterCoroutines.WaitForEndOfFrame;
			}

			callBack?.Invoke();
		}

		/// <summary>
		/// Gem counterpart of WaitForInitTimer_GoldFree, used by CheckFreeGem.
		/// </summary>
		private IEnumerator WaitForInitTimer_GemFree(Action callBack)
		{
			while (!BuyHeroFreeGem.Instance.IsInitalized)
			{
				yield return BetterCoroutines.WaitForEndOfFrame;
			}

			callBack?.Invoke();
		}

		/// <summary>
		/// Resets the overlays, loads the counters and adds listeners. It relies on Dispose, run
		/// from OnDisable, having removed the button listeners of the previous Show.
		/// </summary>
		public override void Show()
		{
			disableGem.Display(false);
			disableGold.Display(false);
			disableGemFree.Display(false);
			disableGoldFree.Display(false);
			// Assigns the fields directly, so loading does not write the values back to prefs
			// through the setters.
			countGemHero = ObscuredPrefs.GetInt(PREF_COUNT_BUY_GEM, 0);
			countGoldHero = ObscuredPrefs.GetInt(PREF_COUNT_BUY_GOLD, 0);
			buttonBuyGold.onClick.AddListener(delegate
			{
				SoundManager.ButtonClick();
				BuyHeroBuyGold();
			});

			// Hides the success card's Canvas while the hero list is open and re-enables it when
			// the list starts closing, but only if the card is still active.
			buttonHeroList.onClick.AddListener(delegate
			{
				if (cardSuccess.gameObject.activeSelf)
				{
					cardSuccess.GetComponent<Canvas>().enabled = false;
				}


				SoundManager.ButtonClick();
				UIMainViewManager.Instance.HeroListDialogs.ShowType(HeroListDialogs.ToggleType.Heroes);
				UIMainViewManager.Instance.HeroListDialogs.OnStartAnimationClose.AddListener(delegate
				{
					if (cardSuccess.gameObject.activeSelf)
					{
						cardSuccess.GetComponent<Canvas>().enabled = true;
					}
				});
			});
			buttonBuyGem.onClick.AddListener(delegate
			{
				SoundManager.ButtonClick();
				BuyHeroByGem();
			});
			// The free buttons pass true, so the timer claim is made here. The tutorial callbacks
			// claim through their own calls instead.
			buttonBuyGemFree.onClick.AddListener(delegate
			{
				FireBaseManager.Press_BuyHeroFree();
				SoundManager.ButtonClick();
				BuyHero_GemFree(true);
			});
			buttonBuyGoldFree.onClick.AddListener(delegate
			{
				FireBaseManager.Press_BuyHeroFree();
				SoundManager.ButtonClick();
				BuyHero_GoldFree(true);
			});
			// Prices are fixed per Show. The labels display them and the paid purchases compare
			// and deduct them.
			totalGoldBuyHero = Constant.GOLD_BUY_HERO;
			totalGemBuyHero = Constant.GEM_BUY_HERO;
			labelValueBuyGem.text = totalGemBuyHero.ToString();
			labelValueBuyGold.text = totalGoldBuyHero.ToString();
			// When the screen starts closing, the timer subscriptions made by CheckFreeGem and
			// CheckFreeGold are dropped, so timer events stop updating this screen's labels and
			// overlays.
			OnStartAnimationClose.AddListener(delegate
			{
				BuyHeroFreeGem.Instance.onCanClaim -= OnCanClaim_FreeGem;
				BuyHeroFreeGem.Instance.OnValueChangeTimer -= OnValueTimer_FreeGem;
				BuyHeroFreeGold.Instance.onCanClaim -= OnCanClaim_FreeGold;
				BuyHeroFreeGold.Instance.OnValueChangeTimer -= OnValueTimer_FreeGold;
				cardSuccess.gameObject.SetActive(false);
			});
			// Once the show animation finishes, a completed tutorial leads to the timer-driven
			// button state. Otherwise the tutorial prefab is loaded from Resources and placed as
			// the top child, and its two callbacks finish the tutorial, grant a fixed hero and
			// consume the free claim.
			OnFinishAnimationShow.AddListener(delegate
			{
				if (TutorialManager.Instance.IsBuyHero)
				{
					disableGem.Display(true);
					disableGold.Display(true);
					disableGemFree.Display(false);
					disableGoldFree.Display(false);
					CheckFreeGem();
					CheckFreeGold();
				}
				else
				{
					var objTuto = Resources.Load("Tutorial/Tutorial Buy Hero", typeof(GameObject)) as GameObject;
					var tuto = Instantiate(objTuto, transform);
					tuto.transform.SetAsLastSibling();
					panelTutorialBuyHero = tuto.GetComponent<PanelTutorialBuyHero>();

					void BuyGold()
					{
						CompleteTutorialBuyHero();
						FireBaseManager.Press_BuyHeroFree();
						SoundManager.ButtonClick();
						BuyHeroTutorial_Gold();
						BuyHeroFreeGold.Instance.ClaimFreeGold();
					}

					void BuyGem()
					{
						CompleteTutorialBuyHero();
						FireBaseManager.Press_BuyHeroFree();
						SoundManager.ButtonClick();
						BuyHeroTutorial_Gem();
						BuyHeroFreeGem.Instance.ClaimFreeGem();
					}

					panelTutorialBuyHero.SetTutorial(BuyGold, BuyGem);
				}
			});

			base.Show();
		}

		/// <summary>
		/// Applies the current claim state immediately and subscribes to changes. If the timer is
		/// not initialized yet, the same three steps run from a coroutine once it is.
		/// </summary>
		private void CheckFreeGem()
		{
			if (BuyHeroFreeGem.Instance.IsInitalized)
			{
				OnCanClaim_FreeGem(BuyHeroFreeGem.Instance.CanClaimFree);
				BuyHeroFreeGem.Instance.onCanClaim += OnCanClaim_FreeGem;
				BuyHeroFreeGem.Instance.OnValueChangeTimer += OnValueTimer_FreeGem;
			}
			else
			{
				void CallBackAct()
				{
					OnCanClaim_FreeGem(BuyHeroFreeGem.Instance.CanClaimFree);
					BuyHeroFreeGem.Instance.onCanClaim += OnCanClaim_FreeGem;
					BuyHeroFreeGem.Instance.OnValueChangeTimer += OnValueTimer_FreeGem;
				}

				this.StartBetterCoroutineLinked(WaitForInitTimer_GemFree(CallBackAct), UpdateLoop.Update);
			}
		}

		/// <summary>
		/// Gold counterpart of CheckFreeGem, with the same immediate-or-deferred subscription.
		/// </summary>
		private void CheckFreeGold()
		{
			if (BuyHeroFreeGold.Instance.IsInitalized)
			{
				OnCanClaim_FreeGold(BuyHeroFreeGold.Instance.CanClaimFree);
				BuyHeroFreeGold.Instance.onCanClaim += OnCanClaim_FreeGold;
				BuyHeroFreeGold.Instance.OnValueChangeTimer += OnValueTimer_FreeGold;
			}
			else
			{
				void CallBackAct()
				{
					OnCanClaim_FreeGold(BuyHeroFreeGold.Instance.CanClaimFree);
					BuyHeroFreeGold.Instance.onCanClaim += OnCanClaim_FreeGold;
					BuyHeroFreeGold.Instance.OnValueChangeTimer += OnValueTimer_FreeGold;
				}

				this.StartBetterCoroutineLinked(WaitForInitTimer_GoldFree(CallBackAct), UpdateLoop.Update);
			}
		}

		/// <summary>
		/// Free gold purchase. It optionally claims the timer, then runs the same draw, repeat
		/// check and cap as a paid gold purchase, but charges nothing and sends no BuyHero
		/// analytics.
		/// </summary>
		private void BuyHero_GoldFree(bool checkTimer)
		{
			if (checkTimer)
			{
				BuyHeroFreeGold.Instance.ClaimFreeGold();
			}

			var heroInfo = GetHeroInfoBuyGold();
			heroInfo = CheckHero_Gold_With_Base(heroInfo);
			if (heroInfo == null) throw new Exception("why hero info null");
			// Keeps the upgrade value below the tier ceiling of MaxStar times 10. With MaxStar 2
			// the ceiling is 20, so any value of 20 or more becomes 15.
			if (heroInfo.CurrentLevelUpgrade >= (heroInfo.MaxStar * 10))
			{
				heroInfo.CurrentLevelUpgrade = (heroInfo.MaxStar * 10) - 5;
			}

			AnimationBuyHeroSuccess(false, heroInfo);
			Player.Instance.ReceiveHero(heroInfo);
		}

		/// <summary>
		/// Gem counterpart of BuyHero_GoldFree. It uses the gem counter, the gem history and the
		/// gem card art.
		/// </summary>
		private void BuyHero_GemFree(bool checkTimer)
		{
			if (checkTimer)
			{
				BuyHeroFreeGem.Instance.ClaimFreeGem();
			}

			var heroInfo = GetHeroInfoBuyGem();
			heroInfo = CheckHero_Gem_With_Base(heroInfo);
			if (heroInfo == null) throw new Exception("why hero info null");
			if (heroInfo.CurrentLevelUpgrade >= (heroInfo.MaxStar * 10))
			{
				heroInfo.CurrentLevelUpgrade = (heroInfo.MaxStar * 10) - 5;
			}

			AnimationBuyHeroSuccess(true, heroInfo);
			Player.Instance.ReceiveHero(heroInfo);
		}

		/// <summary>
		/// Tutorial grant with a fixed hero key and a level of 1 to 4, because Unity's integer
		/// Random.Range excludes its upper bound. It bypasses the counter, the repeat history and
		/// the cap.
		/// </summary>
		public void BuyHeroTutorial_Gem()
		{
			var random = Random.Range(1, 5);
			var heroInfo = new HeroInfo("batman_3", random);
			AnimationBuyHeroSuccess(true, heroInfo);
			Player.Instance.ReceiveHero(heroInfo);
		}

		/// <summary>
		/// Tutorial gold grant with a fixed key and a level of 3 or 4. Like the gem version, it
		/// skips the counter and the history.
		/// </summary>
		public void BuyHeroTutorial_Gold()
		{
			var random = Random.Range(3, 5);
			var heroInfo = new HeroInfo("harley_quinn_2", random);
			AnimationBuyHeroSuccess(false, heroInfo);
			Player.Instance.ReceiveHero(heroInfo);
		}

		private void OnInitialize(bool error, string errorMessage)
		{
			if (!error)
			{
				hasNetWork = true;
			}
			else
			{
				hasNetWork = false;
			}
		}

		/// <summary>
		/// Marks the tutorial as done, sets the paid overlays and removes the panel. It then starts
		/// the timer-driven state that the finished-tutorial branch of Show would have set up.
		/// </summary>
		private void CompleteTutorialBuyHero()
		{
			TutorialManager.Instance.IsBuyHero = true;
			disableGem.Display(true);
			disableGold.Display(true);
			if (panelTutorialBuyHero != null)
			{
				Destroy(panelTutorialBuyHero.gameObject);
			}

			CheckFreeGem();
			CheckFreeGold();
		}

		/// <summary>
		/// Returns the screen to a blank state: reveal objects off, button listeners removed,
		/// labels and prices cleared, overlays hidden.
		/// </summary>
		private void Dispose()
		{
			if (animatorBuyHeroGem != null)
			{
				animatorBuyHeroGem.SetActive(false);
			}

			if (animatorBuyHeroGold != null)
			{
				animatorBuyHeroGold.SetActive(false);
			}

			buttonBuyGem.onClick.RemoveAllListeners();
			buttonBuyGold.onClick.RemoveAllListeners();
			buttonHeroList.onClick.RemoveAllListeners();
			buttonBuyGemFree.onClick.RemoveAllListeners();
			buttonBuyGoldFree.onClick.RemoveAllListeners();
			labelValueBuyGem.text = string.Empty;
			labelValueBuyGold.text = string.Empty;
			totalGemBuyHero = 0;
			totalGoldBuyHero = 0;
			labelTimeCounterFreeGem.text = string.Empty;
			labelTimeCounterFreeGold.text = string.Empty;
			disableGem.Display(false);
			disableGemFree.Display(false);
			disableGold.Display(false);
			disableGoldFree.Display(false);
			cardMove.gameObject.SetActive(false);
			panelBuyHeroSuccess.SetActive(false);
			cardSuccess.gameObject.SetActive(false);

			// Kills any DOTween tween still running on the free overlays' transforms and resets
			// their scale, so they do not reopen mid-scale.
			if (disableGoldFree != null)
			{
				if (DOTween.IsTweening(disableGoldFree.transform))
				{
					DOTween.Kill(disableGoldFree.transform);
				}

				disableGoldFree.transform.localScale = Vector3.one;
			}

			if (disableGemFree != null)
			{
				if (DOTween.IsTweening(disableGemFree.transform))
				{
					DOTween.Kill(disableGemFree.transform);
				}

				disableGemFree.transform.localScale = Vector3.one;
			}
		}

		/// <summary>
		/// Runs on each timer change. While the claim is unavailable it shows the remaining time as
		/// HH:MM:SS, so 1 h 5 min 9 s gives 01:05:09. When the total reaches zero seconds, the
		/// previous text is left in place.
		/// </summary>
		private void OnValueTimer_FreeGem()
		{
			if (!BuyHeroFreeGem.Instance.CanClaimFree)
			{
				var timer = BuyHeroFreeGem.Instance.Timer;
				if (timer.TotalSeconds > 0)
				{
					labelTimeCounterFreeGem.text =
						$"{timer.Hours:D2}:{timer.Minutes:D2}:{timer.Seconds:D2}";
				}
			}
			else
			{
				labelTimeCounterFreeGem.text = string.Empty;
			}
		}

		/// <summary>
		/// A claimable gem timer clears the countdown and flips the paid and free overlays.
		/// Otherwise the overlays are flipped back and the countdown label keeps updating.
		/// </summary>
		private void OnCanClaim_FreeGem(bool canClaim)
		{
			if (canClaim)
			{
				labelTimeCounterFreeGem.text = string.Empty;
				disableGem.Display(false);
				disableGemFree.Display(true);
			}
			else
			{
				disableGem.Display(true);
				disableGemFree.Display(false);
			}
		}

		/// <summary>
		/// Gold counterpart of OnValueTimer_FreeGem, writing to the gold countdown label.
		/// </summary>
		private void OnValueTimer_FreeGold()
		{
			if (!BuyHeroFreeGold.Instance.CanClaimFree)
			{
				var timer = BuyHeroFreeGold.Instance.Timer;
				if (timer.TotalSeconds > 0)
				{
					labelTimeCounterFreeGold.text =
						$"{timer.Hours:D2}:{timer.Minutes:D2}:{timer.Seconds:D2}";
				}
			}
			else
			{
				labelTimeCounterFreeGold.text = string.Empty;
			}
		}

		/// <summary>
		/// Gold counterpart of OnCanClaim_FreeGem, using the gold overlays and label.
		/// </summary>
		private void OnCanClaim_FreeGold(bool canClaim)
		{
			if (canClaim)
			{
				labelTimeCounterFreeGold.text = string.Empty;
				disableGold.Display(false);
				disableGoldFree.Display(true);
			}
			else
			{
				disableGold.Display(true);
				disableGoldFree.Display(false);
			}
		}

		/// <summary>
		/// The first three draws are always kept. After that, a draw whose base name matches both
		/// of the last two entries is replaced. For example, with history [a, b, b], a new b is
		/// swapped for another base, while a new a is kept. The chosen name is always appended.
		/// </summary>
		private HeroInfo CheckHero_Gold_With_Base(HeroInfo heroInfo)
		{
			if (baseHeroBuyWithGold.Count < 3)
			{
				baseHeroBuyWithGold.Add(heroInfo.BaseName);
				return heroInfo;
			}

			var lastIndex = baseHeroBuyWithGold.Count - 1;
			var secondLastIndex = baseHeroBuyWithGold.Count - 2;
			var count = 0;
			for (var i = lastIndex; i >= secondLastIndex; i--)
			{
				if (heroInfo.BaseName == baseHeroBuyWithGold[i])
				{
					count++;
				}
			}

			if (count == 2)
			{
				// Picks a different base name from Constant.BaseNameHero and rebuilds the key with
				// the same star suffix, so a tier-3 draw stays "<base>_3". The upgrade value
				// carries over.
				var findAll = Constant.BaseNameHero.FindAll(i => i != heroInfo.BaseName);
				var random = Random.Range(0, findAll.Count);
				var name = $"{findAll[random]}_{heroInfo.MaxStar}";
				var newHero = new HeroInfo(name, heroInfo.CurrentLevelUpgrade);
				// Applies the same one-step star bump as the draw methods, then a second
				// UpgradeStar to CurrentLevelUpgrade / 10 + 1, so 23 gives star 3. This also
				// happens for gold rerolls, which the normal gold draw does not do.
				if (newHero.MaxStar > 1 && newHero.CurrentLevelUpgrade / 10 > newHero.CurrentStar - 1)
					newHero.UpgradeStar(newHero.CurrentStar + 1);
				var upgradeValue = (newHero.CurrentLevelUpgrade / 10) + 1;
				newHero.UpgradeStar(upgradeValue);
				newHero.IsNewHero = true;
				baseHeroBuyWithGold.Add(newHero.BaseName);
				return newHero;
			}

			baseHeroBuyWithGold.Add(heroInfo.BaseName);
			return heroInfo;
		}

		/// <summary>
		/// Gem counterpart of CheckHero_Gold_With_Base, keeping its own separate history.
		/// </summary>
		private HeroInfo CheckHero_Gem_With_Base(HeroInfo heroInfo)
		{
			if (baseHeroBuyWithGem.Count < 3)
			{
				baseHeroBuyWithGem.Add(heroInfo.BaseName);
				return heroInfo;
			}

			var lastIndex = baseHeroBuyWithGem.Count - 1;
			var secondLastIndex = baseHeroBuyWithGem.Count - 2;
			var count = 0;
			for (var i = lastIndex; i >= secondLastIndex; i--)
			{
				if (heroInfo.BaseName == baseHeroBuyWithGem[i])
				{
					count++;
				}
			}

			if (count == 2)
			{
				var findAll = Constant.BaseNameHero.FindAll(i => i != heroInfo.BaseName);
				var random = Random.Range(0, findAll.Count);
				var name = $"{findAll[random]}_{heroInfo.MaxStar}";
				var newHero = new HeroInfo(name, heroInfo.CurrentLevelUpgrade);
				if (newHero.MaxStar > 1 && newHero.CurrentLevelUpgrade / 10 > newHero.CurrentStar - 1)
					newHero.UpgradeStar(newHero.CurrentStar + 1);
				var upgradeValue = (newHero.CurrentLevelUpgrade / 10) + 1;
				newHero.UpgradeStar(upgradeValue);
				newHero.IsNewHero = true;
				baseHeroBuyWithGem.Add(newHero.BaseName);
				return newHero;
			}

			baseHeroBuyWithGem.Add(heroInfo.BaseName);
			return heroInfo;
		}

		// ReSharper disable Unity.PerformanceAnalysis
		private void BuyHeroByGem()
		{
			if (Player.Instance.Gem < totalGemBuyHero)
			{
				buttonBuyGem.interactable = false;
				UIMainViewManager.Instance.AlertDialog.Show(LocalizeKey.Common.MessageNotEnoughGem, true, () => { buttonBuyGem.interactable = true; });
				return;
			}

			var heroInfo = GetHeroInfoBuyGem();
			heroInfo = CheckHero_Gem_With_Base(heroInfo);
			if (heroInfo == null) throw new Exception("why hero info null");
			if (heroInfo.CurrentLevelUpgrade >= (heroInfo.MaxStar * 10))
			{
				heroInfo.CurrentLevelUpgrade = (heroInfo.MaxStar * 10) - 5;
			}

			AnimationBuyHeroSuccess(true, heroInfo);
			Player.Instance.ReceiveHero(heroInfo);
			FireBaseManager.BuyHero(heroInfo);
			Player.Instance.Gem -= totalGemBuyHero;
			FireBaseManager.Press_BuyHeroDiamond();
		}

		// ReSharper disable Unity.PerformanceAnalysis
		private void BuyHeroBuyGold()
		{
			if (Player.Instance.Gold < totalGoldBuyHero)
			{
				buttonBuyGold.interactable = false;
				UIMainViewManager.Instance.AlertDialog.Show(LocalizeKey.Common.MessageNotEnoughGold, true, () => { buttonBuyGold.interactable = true; });
				return;
			}

			var heroInfo = GetHeroInfoBuyGold();
			heroInfo = CheckHero_Gold_With_Base(heroInfo);
			if (heroInfo == null) throw new Exception("why hero info null");
			if (heroInfo.CurrentLevelUpgrade >= (heroInfo.MaxStar * 10))
			{
				heroInfo.CurrentLevelUpgrade = (heroInfo.MaxStar * 10) - 5;
			}

			AnimationBuyHeroSuccess(false, heroInfo);
			Player.Instance.ReceiveHero(heroInfo);
			FireBaseManager.BuyHero(heroInfo);
			Player.Instance.Gold -= totalGoldBuyHero;
			FireBaseManager.Press_BuyHeroByGold();
		}

		/// <summary>
		/// Increments the persisted counter first, then picks the pool and level by count. Counts 0
		/// to 2 give a one-star hero at level 1 to 4, and count 3 gives the fixed two-hero pool at
		/// level 1. Counts 10, 15 and 20 are fixed guaranteed draws, and the ranges in between use
		/// weighted pools. Every count from 0 to 20 reaches a branch, and each chosen pool must be
		/// non-empty for the index to work.
		/// </summary>
		private HeroInfo GetHeroInfoBuyGold()
		{
			CountBuyGold++;
			var baseHero = (BaseHero) null;
			var levelHero = 1;
			var herosChoose = new List<BaseHero>();
			if (CountBuyGold <= 2)
			{
				herosChoose = BaseHero_Type_1();
				var random = Random.Range(0, herosChoose.Count);
				levelHero = Random.Range(1, 5);
				baseHero = herosChoose[random];
			}
			else if (countGoldHero == 3)
			{
				herosChoose = BaseHero_Type_2_1();
				var random = Random.Range(0, herosChoose.Count);
				levelHero = 1;
				baseHero = herosChoose[random];
			}
			else if (CountBuyGold < 7)
			{
				// Weights 80/15/5 pick the one-, two- or three-star pool through the index
				// returned by GameHelper.ChooseRandom, and a second roll picks the level band.
				// Because Random.Range excludes its maximum, the bands are 1 to 2, 3 to 5 and 7 to
				// 12.
				var rates = new[] {80f, 15f, 5f};
				var index = GameHelper.ChooseRandom(rates);
				switch (index)
				{
					case 0:
						herosChoose = BaseHero_Type_1();
						break;
					case 1:
						herosChoose = BaseHero_Type_2();
						break;
					case 2:
						herosChoose = BaseHero_Type_3();
						break;
					default:
						throw new NotSupportedException("not supported index base " + index);
				}

				var random = Random.Range(0, herosChoose.Count);
				baseHero = herosChoose[random];
				var rates1 = new[] {55f, 35f, 10f};
				var index1 = GameHelper.ChooseRandom(rates1);
				switch (index1)
				{
					case 0:
						levelHero = Random.Range(1, 3);
						break;
					case 1:
						levelHero = Random.Range(3, 6);
						break;
					case 2:
						levelHero = Random.Range(7, 13);
						break;
					default:
						throw new NotSupportedException("not supported index level " + index1);
				}

				// One-star heroes lose 5 levels when above 10, so 12 becomes 7.
				if (baseHero.MaxStar == 1 && levelHero > 10)
				{
					levelHero -= 5;
				}
			}
			else if (CountBuyGold < 10)
			{
				// Counts 7 to 9 favour the two-star pool, with level bands 1 to 4, 5 to 9 and 11
				// to 12.
				var rates = new[] {15f, 80f, 5f};
				var index = GameHelper.ChooseRandom(rates);
				switch (index)
				{
					case 0:
						herosChoose = BaseHero_Type_1();
						break;
					case 1:
						herosChoose = BaseHero_Type_2();
						break;
					case 2:
						herosChoose = BaseHero_Type_3();
						break;
					default:
						throw new NotSupportedException("not supported index base " + index);
				}

				var random = Random.Range(0, herosChoose.Count);
				baseHero = herosChoose[random];
				var rates1 = new[] {40f, 50f, 10f};
				var index1 = GameHelper.ChooseRandom(rates1);
				switch (index1)
				{
					case 0:
						levelHero = Random.Range(1, 5);
						break;
					case 1:
						levelHero = Random.Range(5, 10);
						break;
					case 2:
						levelHero = Random.Range(11, 13);
						break;
					default:
						throw new NotSupportedException("not supported index level " + index1);
				}

				if (baseHero.MaxStar == 1 && levelHero > 10)
				{
					levelHero -= 5;
				}
			}
			else if (CountBuyGold == 10)
			{
				// Count 10 draws from the fixed two-hero pool at a level of 8 to 12.
				herosChoose = BaseHero_Type_2_1();
				var random = Random.Range(0, herosChoose.Count);
				levelHero = Random.Range(8, 13);
				baseHero = herosChoose[random];
			}
			else if (CountBuyGold < 15)
			{
				// For counts 11 to 14, Random.Range(8, 9) always yields 8, so the level bands are
				// 8, 5 to 9 and 11 to 12.
				var rates = new[] {60f, 35f, 5f};
				var index = GameHelper.ChooseRandom(rates);
				switch (index)
				{
					case 0:
						herosChoose = BaseHero_Type_1();
						break;
					case 1:
						herosChoose = BaseHero_Type_2();
						break;
					case 2:
						herosChoose = BaseHero_Type_3();
						break;
					default:
						throw new NotSupportedException("not supported index base " + index);
				}

				var random = Random.Range(0, herosChoose.Count);
				baseHero = herosChoose[random];
				var rates1 = new[] {30f, 55f, 15f};
				var index1 = GameHelper.ChooseRandom(rates1);
				switch (index1)
				{
					case 0:
						levelHero = Random.Range(8, 9);
						break;
					case 1:
						levelHero = Random.Range(5, 10);
						break;
					case 2:
						levelHero = Random.Range(11, 13);
						break;
					default:
						throw new NotSupportedException("not supported index level " + index1);
				}

				if (baseHero.MaxStar == 1 && levelHero > 10)
				{
					levelHero -= 5;
				}
			}
			else if (CountBuyGold == 15)
			{
				// Count 15 draws from the fixed three-star pool at level 20.
				herosChoose = BaseHero_Type_3_1();
				var random = Random.Range(0, herosChoose.Count);
				levelHero = 20;
				baseHero = herosChoose[random];
			}
			else if (CountBuyGold < 20)
			{
				// For counts 16 to 19, indices 0 and 2 both select the three-star pool, so the
				// split is 50 two-star to 50 three-star. The level bands are 5 to 8, 10 to 14 and
				// 15 to 19.
				var rates = new[] {15f, 50f, 35f};
				var index = GameHelper.ChooseRandom(rates);
				switch (index)
				{
					case 0:
						herosChoose = BaseHero_Type_3();
						break;
					case 1:
						herosChoose = BaseHero_Type_2();
						break;
					case 2:
						herosChoose = BaseHero_Type_3();
						break;
					default:
						throw new NotSupportedException("not supported index base " + index);
				}

				var random = Random.Range(0, herosChoose.Count);
				baseHero = herosChoose[random];
				var rates1 = new[] {10f, 60f, 30f};
				var index1 = GameHelper.ChooseRandom(rates1);
				switch (index1)
				{
					case 0:
						levelHero = Random.Range(5, 9);
						break;
					case 1:
						levelHero = Random.Range(10, 15);
						break;
					case 2:
						levelHero = Random.Range(15, 20);
						break;
					default:
						throw new NotSupportedException("not supported index level " + index1);
				}

				if (baseHero.MaxStar == 1 && levelHero > 10)
				{
					levelHero -= 5;
				}
			}
			else if (CountBuyGold == 20)
			{
				// Count 20 gives any three-star hero at level 25. The next increment wraps the
				// counter to 0.
				herosChoose = BaseHero_Type_3();
				var random = Random.Range(0, herosChoose.Count);
				levelHero = 25;
				baseHero = herosChoose[random];
			}

			// Raises the hero one star when CurrentLevelUpgrade / 10 (integer division) exceeds
			// CurrentStar - 1. A value of 12 with CurrentStar 1 gives 1 > 0, so the hero steps to
			// star 2. One-star heroes are never raised.
			var heroInfo = new HeroInfo(baseHero.Name, levelHero);
			if (heroInfo.MaxStar > 1 && heroInfo.CurrentLevelUpgrade / 10 > heroInfo.CurrentStar - 1)
				heroInfo.UpgradeStar(heroInfo.CurrentStar + 1);
			heroInfo.IsNewHero = true;
			return heroInfo;
		}

		/// <summary>
		/// Uses the gem schedule. Counts 0 to 2 give level 10 to 14 from mixed two- and three-star
		/// pools. Count 3 gives a fixed three-star hero at 20, count 6 a four-star hero at 5, count
		/// 15 a five-star hero at 15, and count 20 a five-star hero at 25. The other ranges use
		/// weighted pools.
		/// </summary>
		private HeroInfo GetHeroInfoBuyGem()
		{
			CountBuyGem++;
			var baseHero = (BaseHero) null;
			var levelHero = 1;
			var herosChoose = new List<BaseHero>();
			if (CountBuyGem <= 2)
			{
				var rates = new[] {60f, 20f, 15f, 5f};
				var index = GameHelper.ChooseRandom(rates);
				switch (index)
				{
					case 0:
						herosChoose = BaseHero_Type_2();
						break;
					case 1:
						herosChoose = BaseHero_Type_2_2();
						break;
					case 2:
						herosChoose = BaseHero_Type_2_1();
						break;
					case 3:
						herosChoose = BaseHero_Type_3();
						break;
					default:
						throw new NotSupportedException("not supported index base " + index);
				}

				var random = Random.Range(0, herosChoose.Count);
				baseHero = herosChoose[random];
				levelHero = Random.Range(10, 15);
			}
			else if (CountBuyGem == 3)
			{
				herosChoose = BaseHero_Type_3_1();
				var random = Random.Range(0, herosChoose.Count);
				levelHero = 20;
				baseHero = herosChoose[random];
			}
			else if (CountBuyGem <= 5)
			{
				// Counts 4 and 5 use weights 10/50/10/30 over the two-star, three-star, fixed
				// two-star and fixed two-hero pools. The level bands are 9 to 12, 10 to 14 and 20
				// to 24.
				var rates = new[] {10f, 50f, 10f, 30f};
				var index = GameHelper.ChooseRandom(rates);
				switch (index)
				{
					case 0:
						herosChoose = BaseHero_Type_2();
						break;
					case 1:
						herosChoose = BaseHero_Type_3();
						break;
					case 2:
						herosChoose = BaseHero_Type_2_1();
						break;
					case 3:
						herosChoose = BaseHero_Type_2_2();
						break;
					default:
						throw new NotSupportedException("not supported index base " + index);
				}

				var random = Random.Range(0, herosChoose.Count);
				baseHero = herosChoose[random];
				var rates1 = new[] {20f, 70f, 10f};
				var index1 = GameHelper.ChooseRandom(rates1);
				switch (index1)
				{
					case 0:
						levelHero = Random.Range(9, 13);
						break;
					case 1:
						levelHero = Random.Range(10, 15);
						break;
					case 2:
						levelHero = Random.Range(20, 25);
						break;
					default:
						throw new NotSupportedException("not supported index level " + index1);
				}
			}
			else if (CountBuyGem == 6)
			{
				herosChoose = BaseHero_Type_4();
				var random = Random.Range(0, herosChoose.Count);
				levelHero = 5;
				baseHero = herosChoose[random];
			}
			else if (CountBuyGem <= 10)
			{
				// Counts 7 to 10 include the fixed three-star pool at 10 percent. The level bands
				// are 15 to 17, 20 to 24 and 30 to 34.
				var rates = new[] {50f, 30f, 10f, 10f};
				var index = GameHelper.ChooseRandom(rates);
				switch (index)
				{
					case 0:
						herosChoose = BaseHero_Type_2();
						break;
					case 1:
						herosChoose = BaseHero_Type_2_2();
						break;
					case 2:
						herosChoose = BaseHero_Type_3();
						break;
					case 3:
						herosChoose = BaseHero_Type_3_1();
						break;
					default:
						throw new NotSupportedException("not supported index base " + index);
				}

				var random = Random.Range(0, herosChoose.Count);
				baseHero = herosChoose[random];
				var rates1 = new[] {20f, 60f, 20f};
				var index1 = GameHelper.ChooseRandom(rates1);
				switch (index1)
				{
					case 0:
						levelHero = Random.Range(15, 18);
						break;
					case 1:
						levelHero = Random.Range(20, 25);
						break;
					case 2:
						levelHero = Random.Range(30, 35);
						break;
					default:
						throw new NotSupportedException("not supported index level " + index1);
				}
			}

			else if (CountBuyGem <= 14)
			{
				// Counts 11 to 14 open the four-star pool, at weight 2 out of 100.
				var rates = new[] {38f, 50f, 2f, 10f};
				var index = GameHelper.ChooseRandom(rates);
				switch (index)
				{
					case 0:
						herosChoose = BaseHero_Type_2();
						break;
					case 1:
						herosChoose = BaseHero_Type_3();
						break;
					case 2:
						herosChoose = BaseHero_Type_4();
						break;
					case 3:
						herosChoose = BaseHero_Type_2_2();
						break;
					default:
						throw new NotSupportedException("not supported index base " + index);
				}

				var random = Random.Range(0, herosChoose.Count);
				baseHero = herosChoose[random];
				var rates1 = new[] {20f, 60f, 20f};
				var index1 = GameHelper.ChooseRandom(rates1);
				switch (index1)
				{
					case 0:
						levelHero = Random.Range(15, 18);
						break;
					case 1:
						levelHero = Random.Range(20, 25);
						break;
					case 2:
						levelHero = Random.Range(30, 35);
						break;
					default:
						throw new NotSupportedException("not supported index level " + index1);
				}
			}
			else if (CountBuyGem == 15)
			{
				herosChoose = BaseHero_Type_5();
				var random = Random.Range(0, herosChoose.Count);
				levelHero = 15;
				baseHero = herosChoose[random];
			}
			else if (CountBuyGem <= 19)
			{
				// Counts 16 to 19 give the five-star pool a weight of 1 out of 100.
				var rates = new[] {29f, 50f, 20f, 1f};
				var index = GameHelper.ChooseRandom(rates);
				switch (index)
				{
					case 0:
						herosChoose = BaseHero_Type_2();
						break;
					case 1:
						herosChoose = BaseHero_Type_3();
						break;
					case 2:
						herosChoose = BaseHero_Type_4();
						break;
					case 3:
						herosChoose = BaseHero_Type_5();
						break;
					default:
						throw new NotSupportedException("not supported index base " + index);
				}

				var random = Random.Range(0, herosChoose.Count);
				baseHero = herosChoose[random];
				var rates1 = new[] {15f, 50f, 35f};
				var index1 = GameHelper.ChooseRandom(rates1);
				switch (index1)
				{
					case 0:
						levelHero = Random.Range(15, 18);
						break;
					case 1:
						levelHero = Random.Range(20, 25);
						break;
					case 2:
						levelHero = Random.Range(30, 35);
						break;
					default:
						throw new NotSupportedException("not supported index level " + index1);
				}
			}
			else if (CountBuyGem == 20)
			{
				herosChoose = BaseHero_Type_5();
				var random = Random.Range(0, herosChoose.Count);
				levelHero = 25;
				baseHero = herosChoose[random];
			}

			// Trims high levels for low tiers. A two-star hero at 32 becomes 15 and at 22 becomes
			// 15. A three-star hero at 33 becomes 26, while one at 25 stays unchanged.
			if (baseHero.MaxStar == 2)
			{
				if (levelHero >= 30)
				{
					levelHero -= 17;
				}
				else if (levelHero >= 20)
				{
					levelHero -= 7;
				}
			}
			else if (baseHero.MaxStar == 3 && levelHero >= 30)
			{
				levelHero -= 7;
			}

			var heroInfo = new HeroInfo(baseHero.Name, levelHero);
			if (heroInfo.MaxStar > 1 && heroInfo.CurrentLevelUpgrade / 10 > heroInfo.CurrentStar - 1)
				heroInfo.UpgradeStar(heroInfo.CurrentStar + 1);
			// Unlike gold draws, gem heroes are always set to star CurrentLevelUpgrade / 10 + 1,
			// so a value of 14 gives star 2.
			var upgradeValue = (heroInfo.CurrentLevelUpgrade / 10) + 1;
			heroInfo.UpgradeStar(upgradeValue);
			heroInfo.IsNewHero = true;
			return heroInfo;
		}

		/// <summary>
		/// Resets the moving card and gives it the currency's sprite and start position. The jump,
		/// a 0.7 s card animation and the per-currency open animation then run in sequence, and the
		/// reveal coroutine finishes the sequence.
		/// </summary>
		public void AnimationBuyHeroSuccess(bool useGem, HeroInfo heroInfo)
		{
			cardSuccess.gameObject.SetActive(false);
			panelBuyHeroSuccess.SetActive(true);
			cardMove.gameObject.SetActive(true);
			cardMove.transform.localEulerAngles = Vector3.zero;
			cardMove.overrideSprite = useGem ? spriteCardGem : spriteCardGold;
			cardMove.transform.localPosition = useGem ? position_card_gem : position_card_gold;
			SoundManager.BuyHeroSuccess();
			// One jump of height 200 to (0, -64, 0) over 0.3 s. The success card is filled only
			// when the jump completes.
			cardMove.transform.DOLocalJump(new Vector3(0, -64, 0), 200, 1, 0.3f).SetEase(Ease.InOutQuad).OnComplete(() =>
			{
				cardSuccess.Show(heroInfo);
				animatorCard.enabled = true;

				void ComplateAnim()
				{
					animatorCard.enabled = false;
					cardMove.gameObject.SetActive(false);
					if (useGem)
					{
						animatorBuyHeroGem.SetActive(true);
						// Starts STATE_OPEN from normalized time 0 on the first matching layer
						// (-1), so the open animation restarts even if it has played before.
						animatorBuyHeroGem.GetComponent<Animator>().Play(STATE_OPEN, -1, 0);
						this.StartBetterCoroutineLinked(AnimationShowCardSuccess(true), UpdateLoop.Update);
					}
					else
					{
						animatorBuyHeroGold.SetActive(true);
						animatorBuyHeroGold.GetComponent<Animator>().Play(STATE_OPEN, -1, 0);
						this.StartBetterCoroutineLinked(AnimationShowCardSuccess(false), UpdateLoop.Update);
					}
				}

				this.StartBetterCoroutineLinked(WaitForAnimationStep(0.7f, ComplateAnim), UpdateLoop.Update);
			});
		}

		private IEnumerator WaitForAnimationStep(float time, Action actionComplete)
		{
			yield return BetterCoroutines.WaitForSeconds(time);
			actionComplete?.Invoke();
		}

		/// <summary>
		/// Waits until the effect's GameObject is active, shows the card, then waits for the
		/// particle system to stop. Only after that are the effect, the reveal object and the panel
		/// turned off.
		/// </summary>
		private IEnumerator AnimationShowCardSuccess(bool usGem)
		{
			if (usGem)
			{
				while (!effectMothe_Gem.gameObject.activeSelf)
				{
					yield return null;
				}

				ActiveCardSuccess(usGem);
				while (effectMothe_Gem.isPlaying)
				{
					yield return null;
				}

				effectMothe_Gem.gameObject.SetActive(false);
				animatorBuyHeroGem.SetActive(false);
				panelBuyHeroSuccess.SetActive(false);
			}
			else
			{
				while (!effectMoThe_Gold.gameObject.activeSelf)
				{
					yield return null;
				}

				ActiveCardSuccess(usGem);
				while (effectMoThe_Gold.isPlaying)
				{
					yield return null;
				}

				animatorBuyHeroGold.SetActive(false);
				panelBuyHeroSuccess.SetActive(false);
				effectMoThe_Gold.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Scales the success card linearly from 0.2 to 1 over one second, with its rotation
		/// cleared first.
		/// </summary>
		private void ActiveCardSuccess(bool usGem)
		{
			cardSuccess.transform.localScale = Vector3.one * 0.2f;
			cardSuccess.transform.localEulerAngles = new Vector3(0, 0, 0);
			cardSuccess.gameObject.SetActive(true);
			cardSuccess.transform.DOScale(1, 1f).SetEase(Ease.Linear).OnComplete(() => { });
		}

		/// <summary>
		/// Pools filtered from DataManager.ListBaseHeroes by MaxStar. Each call builds a new list.
		/// </summary>
		private List<BaseHero> BaseHero_Type_1()
		{
			return DataManager.ListBaseHeroes.FindAll(i => i.MaxStar == 1);
		}

		private List<BaseHero> BaseHero_Type_2()
		{
			return DataManager.ListBaseHeroes.FindAll(i => i.MaxStar == 2);
		}

		private List<BaseHero> BaseHero_Type_3()
		{
			return DataManager.ListBaseHeroes.FindAll(i => i.MaxStar == 3);
		}

		private List<BaseHero> BaseHero_Type_4()
		{
			return DataManager.ListBaseHeroes.FindAll(i => i.MaxStar == 4);
		}

		private List<BaseHero> BaseHero_Type_5()
		{
			return DataManager.ListBaseHeroes.FindAll(i => i.MaxStar == 5);
		}

		/// <summary>
		/// Two fixed two-star entries looked up by key in DataManager.BaseHeroes. Gold counts 3 and
		/// 10 and some gem draws use this pool.
		/// </summary>
		private List<BaseHero> BaseHero_Type_2_1()
		{
			var heroes = new List<BaseHero>();
			var baseGreenArrow = DataManager.BaseHeroes["green_arrow_2"];
			var baseHarleyQueen = DataManager.BaseHeroes["harley_quinn_2"];
			heroes.Add(baseGreenArrow);
			heroes.Add(baseHarleyQueen);
			return heroes;
		}

		/// <summary>
		/// Fixed three-star pair used for gold count 15, gem count 3 and some gem draws for counts
		/// 7 to 10.
		/// </summary>
		private List<BaseHero> BaseHero_Type_3_1()
		{
			var heroes = new List<BaseHero>();
			var baseGreenArrow = DataManager.BaseHeroes["green_arrow_3"];
			var baseHarleyQueen = DataManager.BaseHeroes["batman_3"];
			heroes.Add(baseGreenArrow);
			heroes.Add(baseHarleyQueen);
			return heroes;
		}

		private List<BaseHero> BaseHero_Type_5_1()
		{
			var heroes = new List<BaseHero>();
			var baseGreenArrow = DataManager.BaseHeroes["green_arrow_5"];
			var baseHarleyQueen = DataManager.BaseHeroes["batman_5"];
			heroes.Add(baseGreenArrow);
			heroes.Add(baseHarleyQueen);
			return heroes;
		}

		/// <summary>
		/// Fixed two-star pair that shares one key with BaseHero_Type_2_1, used only by gem draws.
		/// </summary>
		private List<BaseHero> BaseHero_Type_2_2()
		{
			var heroes = new List<BaseHero>();
			var baseGreenArrow = DataManager.BaseHeroes["green_arrow_2"];
			var baseHarleyQueen = DataManager.BaseHeroes["batman_2"];
			heroes.Add(baseGreenArrow);
			heroes.Add(baseHarleyQueen);
			return heroes;
		}
	}
}
