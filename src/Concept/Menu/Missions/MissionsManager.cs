/*
 * Tracks the player's mission progress and settles the result of the last played round when the
 * menu loads. PostResolved loads saved progress, then hands the stashed round ID, line ID, status
 * and reward to a handler chosen by line type, which pays money and experience, saves progress and
 * shows the win or lose view. It then builds the cached list of lines the menu may show and
 * replaces four English line names in the database with fixed display strings. Passed round IDs,
 * the challenge date and the support counters are read from preferences once and written back when
 * they change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Global;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.Ads;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.Preference;
using Brarorix.Concept.Global.TimeManager;
using Brarorix.Concept.Menu.Level;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Menu.Tournament;
using Brarorix.Injectro.Core;
using UnityEngine;
using Tasks = System.Threading.Tasks;

namespace Brarorix.Concept.Menu.Missions
{
	[Singleton]
	[PostResolveDependency(typeof(IPreferenceManager),typeof(ILevelManager))]
	public class MissionsManager : MonoBehaviour, IMissionsManager
	{
		public MissionsDatabase Database;

		[SerializeField]
		private int MissionRewardExp = 20;

		private List<MissionsLine> avaibleLines;

		[Inject]
		private IPreferenceManager preferenceManager;

		[Inject]
		private IInfoStashManager infoStashManager;
		
		[Inject]
		private IWinView winView;
		
		[Inject]
		private ILoseView loseView;

		[Inject]
		private IGoodsManager goodsManager;

		[Inject]
		private ITournamentManager tournamentManager;
		
		[Inject]
		private ILevelManager levelManager;

		[Inject]
		private ITimeManager timeManager;

		[Inject]
		private Concept.Menu.OneTimeOffer.IOneTimeOfferView oneTimeOfferView;

		[Inject]
		private IAdsManager adsManager;

		[Inject]
		private IAnalyticsManager analyticsManager;

		private List<int> passedRounds;

		private DateTime newChallengeAvailableDate;
		
		private int passedSupportRoundsCount;

		private int currentSupportRoundIndex;

		private bool valuesLoaded;

		/// <summary>
		/// Progress must be loaded before the last round is settled, and settling must finish
		/// before available lines are computed so a round won just now can unlock a line;
		/// HandleLastRound already runs both steps, which are guarded to run once.
		/// </summary>
		public void PostResolved()
		{
			LoadValuesFromPrefs();
			HandleLastRound();
			InitAvailableLines();
			ChangeUI();
		}

		private const int MainRoundCountToUnlockSupportLine = 5;

		private const int SupportLinePowerFactor = 10;
		
		private const int SupportLineInitialPower = 100;

		private const int SupportLineInitialReward = 150;

		private const float SupportLineRewardFactor = 5;

		public List<MissionsLine> GetAvaibleMissionsLines()
		{
			if (avaibleLines == null)
			{
				InitAvailableLines();
			}
			
			return avaibleLines;
		}

		public bool IsRoundPassed(int id)
		{
			// -1 counts as passed so a line whose UnlockRoundID keeps its default of -1 needs no
			// earlier round.
			return id == -1 || passedRounds.Contains(id);
		}

		public int ChallengeRemainingCooldown()
		{
			// Whole seconds until the next challenge opens, truncated toward zero; e.g. opening at
			// midnight with the clock at 23:00 gives 3600, and the value is zero or negative once
			// that time has come.
			return (int) ((newChallengeAvailableDate.Ticks - timeManager.GetCurrentDateTime().Ticks) / TimeSpan.TicksPerSecond);
		}

		public MissionsLineType GetLineTypeByLineID(int lineID)
		{
			return Database.GetLineByID(lineID).LineType;
		}

		/// <summary>
		/// Only Main and Boss lines pay less on replay; an undeclared enum value throws.
		/// </summary>
		public bool IsNeedReduceRewardOnReplay(MissionsLineType lineType)
		{
			switch (lineType)
			{
				case MissionsLineType.Main:
					return true;
				case MissionsLineType.Tournament:
					return false;
				case MissionsLineType.Challenge:
					return false;
				case MissionsLineType.Support:
					return false;
				case MissionsLineType.Boss:
					return true;
				default:
					throw new ArgumentOutOfRangeException(nameof(lineType), lineType, null);
			}
		}

		/// <summary>
		/// Values grow linearly with the passed support count n: reward is 150 + 5n and power is
		/// 100 + 10n, so after 3 support wins the next round pays 165 and needs 130.
		/// </summary>
		public void GetCurrentSupportLineInfo(out int roundIndex, out float reward, out float power)
		{
			roundIndex = currentSupportRoundIndex;
			reward = SupportLineInitialReward + SupportLineRewardFactor * passedSupportRoundsCount;
			power = SupportLineInitialPower + SupportLinePowerFactor * passedSupportRoundsCount;
		}

		private void HandleLastRound()
		{
			LoadValuesFromPrefs();
			
			int lastRoundId = infoStashManager.GetRoundID();
			int lastLineId = infoStashManager.GetLineID();
			MissionReward reward = infoStashManager.GetRewardForRound();

			// A round ID or line ID of -1 means there is no round to settle.
			if (lastRoundId != -1 && lastLineId != -1)
			{
				MissionsLine lastLine = Database.GetLineByID(lastLineId);
				// Line type picks the handler; Main and Boss share one, and a type with no case
				// pays nothing.
				switch (lastLine.LineType)
				{
					case MissionsLineType.Main:
					case MissionsLineType.Boss:
						SimpleHandleLastRound(lastRoundId, reward);
						break;
					case MissionsLineType.Tournament:
						TournamentHandleLastRound(lastLine.TournamentId, reward);
						break;
					case MissionsLineType.Challenge:
						ChallengeHandleLastRound(lastRoundId, reward);
						break;
					case MissionsLineType.Support:
						SupportHandleLastRound(reward);
						break;
				}

				// The analytics event is sent only for a won round in the passed list, which
				// support and tournament wins never update.
				if (infoStashManager.GetRoundStatus() == RoundStatus.Win && passedRounds.Contains(lastRoundId))
				{
					Round round = Database.GetRoundByID(lastRoundId);
					if(round != null && round.AnalyticsKey != string.Empty)
					analyticsManager.SendEventReliable(AnalyticsEventType.LevelComplited, round.AnalyticsKey);
				}
			}
			
			InitAvailableLines();
		}

		/// <summary>
		/// Tournament results go to the tournament manager with only the fixed experience added
		/// here; the round is not stored as passed and no result view is shown.
		/// </summary>
		private void TournamentHandleLastRound(int tournamentID, MissionReward reward)
		{
			if (reward == null)
				return;

			tournamentManager.TournamentMissionCompleted(reward, tournamentID);
			levelManager.AddExp(MissionRewardExp);

			
		}

		private void ChallengeHandleLastRound(int lastRoundId, MissionReward reward)
		{
			if (reward == null)
				return;
			
			if (infoStashManager.GetRoundStatus() == RoundStatus.Win)
			{
				passedRounds.Add(lastRoundId);
				preferenceManager.SaveValue(KeysContainer.MissionsKeys.PassedRoundsKey, passedRounds);
				
				// The next challenge opens at midnight after today on the time manager's clock,
				// not 24 hours after the win.
				newChallengeAvailableDate = timeManager.GetCurrentDateTime().Date.AddDays(1);
				preferenceManager.SaveValue(KeysContainer.MissionsKeys.NewChallengeAvailableDateKey, newChallengeAvailableDate);
				
				reward.MissionPoints = Database.GetRoundByID(infoStashManager.GetRoundID()).Reward;
				goodsManager.Money += reward.Total();
				levelManager.AddExp(MissionRewardExp);
				// Expects the stashed overridden weapon list to have at least one entry; the offer
				// is for its first weapon.
				oneTimeOfferView.OpenForWeapon(infoStashManager.GetOverridedWeaponsInfo()[0].WeaponID);
				winView.ShowResult(reward);
			}
			else if (infoStashManager.GetRoundStatus() == RoundStatus.Lose)
			{
				Debug.Log("任务失败");
				ZsfzSdkObject.AllGGTimeChaPin();
				if (adsManager.IsInterstitialReady())
				{
					adsManager.ShowInterstitial();
				}
				// A lost round still adds the stashed reward total to money, after an interstitial
				// ad when one is ready and the lose view.
				loseView.ShowResult(reward);
				goodsManager.Money += reward.Total();
			}
		}

		private void SimpleHandleLastRound(int lastRoundId, MissionReward reward)
		{
			if (reward == null)
				return;
			
			if (infoStashManager.GetRoundStatus() == RoundStatus.Win)
			{
				bool wasPassed = passedRounds.Contains(lastRoundId);
				passedRounds.Add(lastRoundId);
				preferenceManager.SaveValue(KeysContainer.MissionsKeys.PassedRoundsKey, passedRounds);
				
				int fullReward = Database.GetRoundByID(infoStashManager.GetRoundID()).Reward;
				// Replaying an already passed round pays the reward divided by
				// SupportLinePowerFactor (10) in integer division, e.g. 150 becomes 15 and 9
				// becomes 0.
				reward.MissionPoints = wasPassed ? fullReward / SupportLinePowerFactor : fullReward;
				goodsManager.Money += reward.Total();
				levelManager.AddExp(MissionRewardExp);

				winView.ShowResult(reward);
			}
			else if (infoStashManager.GetRoundStatus() == RoundStatus.Lose)
			{
				Debug.Log("任务失败");
				ZsfzSdkObject.AllGGTimeChaPin();
				if (adsManager.IsInterstitialReady())
				{
					adsManager.ShowInterstitial();
				}
				loseView.ShowResult(reward);
				goodsManager.Money += reward.Total();
			}
		}

		private void SupportHandleLastRound(MissionReward reward)
		{
			if (reward == null)
				return;

			int roundIndex;
			float powerNeed, supportReward;
			// Read before the counter is raised, so a win pays the reward for the count before it:
			// the first support win pays 150.
			GetCurrentSupportLineInfo(out roundIndex, out supportReward, out powerNeed);
			
			if (infoStashManager.GetRoundStatus() == RoundStatus.Win)
			{
				passedSupportRoundsCount++;
				preferenceManager.SaveValue(KeysContainer.MissionsKeys.SupportRoundsPassedKey, passedSupportRoundsCount);
				
				// The next support round is drawn at random from 0 to roundsCount - 1 in the first
				// support line; that line must exist here, or First throws.
				int roundsCount = Database.Lines.First(line => line.LineType == MissionsLineType.Support).Rounds.Length;
				currentSupportRoundIndex = UnityEngine.Random.Range(0, roundsCount);
				preferenceManager.SaveValue(KeysContainer.MissionsKeys.SupportRoundsCurrentIndexKey, currentSupportRoundIndex);
				
				reward.MissionPoints = (int) supportReward;
				goodsManager.Money += reward.Total();
				levelManager.AddExp(MissionRewardExp);

				winView.ShowResult(reward);
			}
			else if (infoStashManager.GetRoundStatus() == RoundStatus.Lose)
			{
				Debug.Log("任务失败");
				ZsfzSdkObject.AllGGTimeChaPin();
				if (adsManager.IsInterstitialReady())
				{
					adsManager.ShowInterstitial();
				}
				loseView.ShowResult(reward);
				goodsManager.Money += reward.Total();
			}
		}

		private void InitAvailableLines()
		{
			// Built once; later calls return the same list, so lines that unlock afterwards in
			// this session do not appear in it.
			if(avaibleLines != null)
				return;
			
			avaibleLines = new List<MissionsLine>();

			for (int i = 0; i < Database.Lines.Length; i++)
			{
				var line = Database.Lines[i];
				switch (line.LineType)
				{
					case MissionsLineType.Main:
					case MissionsLineType.Challenge:
					case MissionsLineType.Boss:
						// Day and month are checked as one date of the current year against the
						// current device date: the day counts only within the unlock month.
						if(DateTime.Now.Month == line.UnlockMonth && DateTime.Now.Day < line.UnlockDay)
							continue;

						// Example with UnlockMonth 3 and UnlockDay 10: February and 5 March are
						// skipped, while 10 March and any later month pass; the unlock round must
						// also be passed.
						if (DateTime.Now.Month < line.UnlockMonth || !IsRoundPassed(line.UnlockRoundID))
							continue;

						avaibleLines.Add(line);
						break;
					case MissionsLineType.Tournament:
						// Tournament and support lines ignore the date and unlock-round fields.
						if (tournamentManager.IsTournamentAvilable(line.TournamentId))
						{
							avaibleLines.Add(line);
						}
						break;
					case MissionsLineType.Support:
						if (IsSupportLineAvaliable())
						{
							avaibleLines.Add(line);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Counts passed rounds of the first Main line only; five of them unlock the support line,
		/// and with no Main line it stays locked.
		/// </summary>
		private bool IsSupportLineAvaliable()
		{
			int passedCount = 0;

			MissionsLine mainLine = Database.Lines.FirstOrDefault(line => line.LineType == MissionsLineType.Main);

			if(mainLine == null)
				return false;

			Round[] rounds = mainLine.Rounds;
			for (int i = 0; i < rounds.Length; i++)
			{
				if(passedRounds.Contains(rounds[i].ID))
					passedCount++;
			}

			return passedCount >= MainRoundCountToUnlockSupportLine;
		}

		private void LoadValuesFromPrefs()
		{
			// Defaults are an empty passed list, today at midnight for the challenge date so a
			// first challenge is open at once, and zero for both support counters.
			if (valuesLoaded)
				return;

			valuesLoaded = true;
			passedRounds = preferenceManager.LoadValue(KeysContainer.MissionsKeys.PassedRoundsKey, new List<int>());
			newChallengeAvailableDate = preferenceManager.LoadValue(KeysContainer.MissionsKeys.NewChallengeAvailableDateKey, timeManager.GetCurrentDateTime().Date);
			passedSupportRoundsCount = preferenceManager.LoadValue(KeysContainer.MissionsKeys.SupportRoundsPassedKey, 0);
			currentSupportRoundIndex = preferenceManager.LoadValue(KeysContainer.MissionsKeys.SupportRoundsCurrentIndexKey, 0);
		}

		/// <summary>
		/// Renames lines in the database asset itself, so the cached available lines show the new
		/// names too; names other than the four listed keep their value.
		/// </summary>
		private void ChangeUI()
		{
			for (int i = 0; i < Database.Lines.Length; i++)
			{
				if (Database.Lines[i].LineName == "Main")
				{
					Database.Lines[i].LineName = "重要";
				}
				else if (Database.Lines[i].LineName == "Support")
				{
					Database.Lines[i].LineName = "支援";
				}
				else if (Database.Lines[i].LineName == "Challenge")
				{
					Database.Lines[i].LineName = "挑战";
				}
				else if (Database.Lines[i].LineName == "Boss")
				{
					Database.Lines[i].LineName = "老大";
				}
			}
		}
	}
}
