using System.Collections.Generic;
using System.Linq;
using Brarorix.Concept.Common.BaseUIClasses;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.Loading;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Localization;
using Brarorix.Concept.Global.Weapons;
using Brarorix.Concept.Menu.Energy;
using Brarorix.Concept.Menu.LowPower;
using Brarorix.Injectro.Core;
using UnityEngine.SceneManagement;

namespace Brarorix.Concept.Menu.Missions
{
	/// <summary>
	/// Logic of the missions map: the available lines, the round chosen in the current line, the
	/// downloads of lines whose scenes come from bundles, and the start of the round.
	/// </summary>
	[Singleton]
	public class MissionsUIController : BaseUIController, IMissionsUIController
	{
		[Inject]
		private IMissionsView view;
		[Inject]
		private IMissionsManager missionsManager;
		[Inject]
		private ILoadSceneManager loadSceneManager;
		[Inject]
		private IInfoStashManager infoStashManager;
		[Inject]
		private ILoadingView loadingView;
		[Inject]
		private ILocalizationManager localizationManager;
		[Inject]
		private IGoodsManager goodsManager;
		[Inject]
		private IEnergyManager energyManager;
		[Inject]
		private IEnergyView energyView;
		[Inject]
		private ILowPowerView lowPowerView;

		private List<MissionsLine> lines;
		private readonly List<MissionsLine> downloadingLines = new List<MissionsLine>();
		private MissionsLine currentLine;
		private int currentRoundIndex;

		public override void OnOpen()
		{
			base.OnOpen();
			lines = missionsManager.GetAvaibleMissionsLines();
			view.SetLines(lines);
			foreach (MissionsLine line in lines)
			{
				RepaintLine(line, false);
			}

			// The line chosen before stays chosen while it is still available.
			MissionsLineClicked(lines.Contains(currentLine) ? currentLine : lines[0]);
		}

		public void MissionsLineClicked(MissionsLine line)
		{
			currentLine = line;
			currentRoundIndex = FirstRoundToPlay(line);
			view.SelectLine(line);
			RepaintRound();
		}

		/// <summary>
		/// Rounds are played in order: the next one is open once the current one is passed. The
		/// support line plays the round the missions manager picked.
		/// </summary>
		public void ChangeMission(bool next)
		{
			int index = currentRoundIndex + (next ? 1 : -1);
			if (currentLine.LineType == MissionsLineType.Support || index < 0 || index >= currentLine.Rounds.Length
			    || next && !missionsManager.IsRoundPassed(CurrentRound().ID))
			{
				return;
			}

			currentRoundIndex = index;
			RepaintRound();
		}

		public void LineDownloadClicked(MissionsLine line)
		{
			if (!downloadingLines.Contains(line))
			{
				downloadingLines.Add(line);
			}

			RepaintLine(line, true);
		}

		public void PlayClicked()
		{
			Round round = CurrentRound();
			if (!CanPlay())
			{
				return;
			}

			if (!RepaintLine(currentLine, false))
			{
				LineDownloadClicked(currentLine);
				return;
			}

			if (energyManager.GetEnergyCount() < round.EnergyCost)
			{
				energyView.Open();
				return;
			}

			// A round with its own weapons does not depend on the player's.
			if (round.OverridedWeapons.Length == 0 && GetPlayerPower() < round.PowerNeed)
			{
				lowPowerView.Open();
				return;
			}

			StartCurrentRound();
		}

		/// <summary>
		/// Spends the round's energy, leaves the round for the round scene and the settling of its
		/// result in the info stash, and loads the round with its location added.
		/// </summary>
		public void StartCurrentRound()
		{
			Round round = CurrentRound();
			energyManager.ChangeEnergy(-round.EnergyCost);
			infoStashManager.SetLineID(currentLine.LineID);
			infoStashManager.SetLineType(currentLine.LineType);
			infoStashManager.SetRoundID(round.ID);
			// A round left without a result must not settle the previous one again.
			infoStashManager.SetRewardForRound(null);
			infoStashManager.SetOverridedWeaponsInfo(round.OverridedWeapons);
			infoStashManager.SetRoundDescription(localizationManager.Translate(round.DescriptionKey));
			string task = localizationManager.Translate(round.MainTaskKey);
			infoStashManager.SetRoundTask(task);
			loadingView.SetMissionText(task);
			loadingView.SetLoadingBackground(round.LoadingBackground);
			loadSceneManager.LoadSceneAsync(round.RoundScene);
			if (!string.IsNullOrEmpty(round.LocationScene))
			{
				loadSceneManager.LoadSceneAsync(round.LocationScene, LoadSceneMode.Additive, true);
			}
		}

		/// <summary>
		/// Follows the downloads the player asked for until their lines are ready.
		/// </summary>
		private void Update()
		{
			for (int i = downloadingLines.Count - 1; i >= 0; i--)
			{
				if (RepaintLine(downloadingLines[i], true))
				{
					downloadingLines.RemoveAt(i);
				}
			}
		}

		private Round CurrentRound()
		{
			return currentLine.Rounds[currentRoundIndex];
		}

		/// <summary>
		/// The first round not passed yet, or the first one of a line that is all passed.
		/// </summary>
		private int FirstRoundToPlay(MissionsLine line)
		{
			if (line.LineType == MissionsLineType.Support)
			{
				missionsManager.GetCurrentSupportLineInfo(out int roundIndex, out _, out _);
				return roundIndex;
			}

			for (int i = 0; i < line.Rounds.Length; i++)
			{
				if (!missionsManager.IsRoundPassed(line.Rounds[i].ID))
				{
					return i;
				}
			}

			return 0;
		}

		private bool CanPlay()
		{
			return currentLine.LineType != MissionsLineType.Challenge || missionsManager.ChallengeRemainingCooldown() <= 0;
		}

		private void RepaintRound()
		{
			Round round = CurrentRound();
			bool isPassed = missionsManager.IsRoundPassed(round.ID);
			float reward = round.Reward;
			if (currentLine.LineType == MissionsLineType.Support)
			{
				missionsManager.GetCurrentSupportLineInfo(out _, out reward, out _);
			}
			else if (isPassed && missionsManager.IsNeedReduceRewardOnReplay(currentLine.LineType))
			{
				// A replay pays a tenth, as the missions manager settles it.
				reward = round.Reward / 10;
			}

			view.RepaintRound(round, currentRoundIndex + 1, (int) reward, isPassed, CanPlay());
		}

		/// <summary>
		/// True when every scene of the line's rounds is ready; a download is started for the first
		/// one that is not when autoStartDownload is true.
		/// </summary>
		private bool RepaintLine(MissionsLine line, bool autoStartDownload)
		{
			float progress = 1f;
			bool isReady = line.Rounds.All(round => IsSceneReady(round.RoundScene, autoStartDownload, ref progress)
			                                        && IsSceneReady(round.LocationScene, autoStartDownload, ref progress));
			int passedCount = line.Rounds.Count(round => missionsManager.IsRoundPassed(round.ID));
			view.RepaintLine(line, passedCount, !isReady, progress);
			return isReady;
		}

		private bool IsSceneReady(string sceneName, bool autoStartDownload, ref float progress)
		{
			return string.IsNullOrEmpty(sceneName) || loadSceneManager.SceneIsReady(sceneName, out progress, autoStartDownload);
		}

		private float GetPlayerPower()
		{
			WeaponConfig weapon = goodsManager.GetEquippedWeapons()[0];
			return weapon == null ? 0 : weapon[WeaponStatType.Power];
		}
	}
}
