/*
 * Plays whole rounds the way a player would. Each test loads the menu and starts a mission through
 * the missions view. It then acts on the round through beans of the scene context, such as the
 * pickup, input, mark and ability managers, and checks what the game, pause, win and lose views
 * show. StartMission opens the missions view, presses play and waits for the location scene and an
 * active game view, so the menu must be loaded before it is called. Texts flattens a view's Text
 * components into name-and-value strings that the assertions compare as sets.
 */
using System.Collections;
using System.Linq;
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Result;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Round.GameStatus;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.GameUI.Displays;
using Brarorix.Concept.Round.Input;
using Brarorix.Concept.Round.Input.AdditionalComponents;
using Brarorix.Concept.Round.PauseUI;
using Brarorix.Concept.Round.PickUp;
using Brarorix.Concept.Round.SuperAbilities;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Concept.Round.UIMark;
using Brarorix.Injectro.Core;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;
using UnityEngine.UI;

namespace Brarorix.JobTests.Round
{
    /// <summary>
    /// The round played from the menu to its result, in the scenes as the host composes them.
    /// </summary>
    public class RoundJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator R9_a_mission_is_won_by_shooting_its_wave_down_and_the_next_lost_when_the_player_dies()
        {
            yield return LoadMenu();
            // The money held before the mission is read in the menu, so the win can later be
            // checked as a difference.
            var money = Global<IGoodsManager>().Money;
            yield return StartMission();
            var round = SceneContext.Instance;
            // One small money pickup is dropped at the origin and clicked at once, with no pointer
            // data; the collected money of 5 on the win view comes from it.
            round.GetBean<IPickUpManager>().DropPickUp(PickUpType.MoneySmall, Vector3.zero);
            Object.FindObjectOfType<BasePickUpObject>().OnPointerClick(null);
            var kills = round.GetBean<IGameStatusManager>();
            // Up to 40 shots, 25 frames apart, about 1000 frames in all; the loop stops early once
            // three kills are counted, the wave the win view later reports.
            for (int shot = 0; shot < 40 && kills.GetKillCount() < 3; shot++)
            {
                round.GetBean<IInputManager>().RaiseLogicalInputEvent(InputType.Shoot, true);
                yield return Frames(25);
            }

            // The round returns to the menu scene by itself when it ends, and the win view then
            // shows 3 kills, 5 collected money and 100 mission points.
            yield return WaitForScene("Menu");
            var win = (WinView) Scene<IWinView>();
            Assert.That(win.gameObject.activeSelf, Is.True);
            Assert.That(new[] {win.KillCountText.text, win.CollectedMoneyText.text, win.MissionPointsText.text}, Is.EqualTo(new[] {"3", "5", "100"}));
            // The total shown on the win view, added to the money held before the mission, must
            // equal the money held now.
            Assert.That(Global<IGoodsManager>().Money, Is.EqualTo(money + int.Parse(win.TotalText.text)));

            win.ContinueClick();
            // The tutorial's round again: the next one needs more power than the pistol has.
            yield return StartMission(true);
            // No shots are fired this time, so the round can only end through the player's death;
            // the wait allows up to 1800 frames, and the lose view then shows no kills.
            yield return WaitForScene("Menu", 1800);
            var lose = (LoseView) Scene<ILoseView>();
            Assert.That(lose.gameObject.activeSelf && lose.KillCountText.text == "0", Is.True);
        }

        [UnityTest]
        public IEnumerator R11_the_game_screen_shows_the_message_gameplay_log_marks_and_displays()
        {
            yield return LoadMenu();
            // Consumable slot 0 is cleared before the round, so its display can be seen to appear
            // only once the slot is filled mid-round.
            Global<IGoodsManager>().ChangeEquipedConsumable(GoodsType.None, 0);
            yield return StartMission();
            var round = SceneContext.Instance;
            var view = round.GetBean<IGameView>().GetGameObject();
            Assert.That(Texts(view), Has.Member("messageText: Kill all the enemies"));
            // The single shot below takes 12 / 60 to 11 / 60, so the first number counts down per
            // shot; the goods display mirrors the global money.
            Assert.That(Texts(view), Is.SupersetOf(new[] {"BulletsDisplay: 12 / 60", "GoodsDisplay: " + Global<IGoodsManager>().Money}));
            // The first consumable slot starts empty; filled in the round, it shows its display.
            Global<IGoodsManager>().ChangeEquipedConsumable(GoodsType.HealthPacks, 0);
            Assert.That(view.GetComponentsInChildren<EquippedConsumableDisplay>().Select(display => display.SlotIndex), Has.Member(0));

            round.GetBean<IPickUpManager>().DropPickUp(PickUpType.MoneySmall, Vector3.zero);
            Object.FindObjectOfType<BasePickUpObject>().OnPointerClick(null);
            var camera = round.GetBean<ICameraManager>().GetMainCamera();
            var target = new GameObject("Waypoint").transform;
            // The waypoint sits 10 units straight ahead of the main camera, so it is in view and
            // has a screen point.
            target.position = camera.transform.position + camera.transform.forward * 10;
            var mark = round.GetBean<IUIMarkManager>().ShowMark(UIMarkType.Waypoint, target);
            round.GetBean<IInputManager>().RaiseLogicalInputEvent(InputType.Shoot, true);
            yield return Frames(2);
            // Two frames on, the pickup's +5$ message has replaced the opening one and one bullet
            // is spent.
            Assert.That(Texts(view), Is.SupersetOf(new[] {"messageText: +5$", "BulletsDisplay: 11 / 60"}));
            // The mark must sit on the target's screen point to within one pixel.
            Assert.That(Vector3.Distance(view.GetComponentInChildren<SimpleMark>().transform.position, camera.WorldToScreenPoint(target.position)), Is.LessThan(1));
            round.GetBean<IUIMarkManager>().HideMark(mark);
            yield return Frames(20);
            // The mark plays its hide clip, half a second, before it goes back to the pool.
            Assert.That(view.GetComponentInChildren<SimpleMark>(), Is.Not.Null);

            // 600 more frames later the mark has left the view, and the first slider found under
            // the view is below 100.
            yield return Frames(600);
            Assert.That(view.GetComponentInChildren<SimpleMark>(), Is.Null);
            Assert.That(view.GetComponentInChildren<Slider>().value, Is.LessThan(100));
        }

        [UnityTest]
        public IEnumerator R12_pause_stops_time_and_sound_resume_restores_them_and_quit_returns_to_the_menu()
        {
            yield return LoadMenu();
            yield return StartMission();
            var gameView = (GameView) Scene<IGameView>();
            // Music is started first, so the pause has a playing AudioSource to stop.
            Global<ISoundManager>().Play("Music/MenuMusic", 1f);
            gameView.PauseClick();
            var pause = (PauseView) Scene<IPauseView>();
            Assert.That(Texts(pause.gameObject), Has.Member("missionDescriptionText: Learn to move, aim and shoot."));
            // The three conditions are joined with or and must all be false: the game view is
            // hidden, the time scale is 0 and no AudioSource is playing.
            Assert.That(gameView.gameObject.activeSelf || Time.timeScale != 0 || Object.FindObjectsOfType<AudioSource>().Any(source => source.isPlaying), Is.False);

            pause.Resume();
            Assert.That(gameView.gameObject.activeSelf && !pause.gameObject.activeSelf && Time.timeScale == 1, Is.True);
            // Resuming brings sound back, checked as at least one AudioSource playing.
            Assert.That(Object.FindObjectsOfType<AudioSource>().Any(source => source.isPlaying), Is.True);
            gameView.PauseClick();
            pause.Quit();
            yield return WaitForScene("Menu");
            // Quitting from a paused round must still leave the time scale at 1 once the menu is
            // reached.
            Assert.That(Time.timeScale == 1 && SceneManager.GetActiveScene().name == "Menu", Is.True);
        }

        [UnityTest]
        public IEnumerator R13_the_area_shot_from_its_button_hits_the_enemies_around_then_cools_down_on_the_screen()
        {
            // The round scene is loaded right after the init scene, without the menu or a
            // location, so no mission is chosen.
            yield return LoadComposed("InitScene");
            yield return Load("RoundMainT1_1");
            var round = SceneContext.Instance;
            var view = round.GetBean<IGameView>().GetGameObject().transform;
            var button = view.Find("abilityButton");
            var slider = view.Find("abilityCooldownSlider").GetComponent<Slider>();
            yield return Frames(60);
            // After 60 frames the ability is cooling down: the button is hidden, the slider is
            // shown with a maximum of 20, and its value is above 0.9.
            Assert.That(!button.gameObject.activeSelf && slider.gameObject.activeSelf && slider.maxValue == 20 && slider.value > 0.9f, Is.True);
            yield return Frames(1200);
            // 1200 more frames end the cooldown: the button is back and the slider is hidden.
            Assert.That(button.gameObject.activeSelf && !slider.gameObject.activeSelf, Is.True);

            // Two enemies are spawned together at (2, 0, 5); the kill count of 2 below shows that
            // one area shot reaches both.
            round.GetBean<ISwarmManager>().SpawnEnemy("BaseEnemy", new Vector3(2, 0, 5), Quaternion.identity, 2);
            button.GetComponent<InputButton>().OnPointerDown(null);
            // Pressing the button fires at once: right after the press the ability is not
            // available to shoot and the button is hidden.
            Assert.That(round.GetBean<IAbilityManager>().AvailableToShoot() || button.gameObject.activeSelf, Is.False);
            yield return Frames(200);
            Assert.That(round.GetBean<IGameStatusManager>().GetKillCount(), Is.EqualTo(2));
            // After 200 frames, the slider shows again with a value under 4.
            Assert.That(round.GetBean<IAbilityManager>().AvailableToShoot() && slider.gameObject.activeSelf && slider.value < 4, Is.True);
        }

        private static string[] Texts(GameObject view)
        {
            // Only active Text components are gathered, the default of GetComponentsInChildren;
            // each becomes "name: text", for example "BulletsDisplay: 12 / 60".
            return view.GetComponentsInChildren<Text>().Select(text => text.name + ": " + text.text).ToArray();
        }

        private static IEnumerator StartMission(bool previous = false)
        {
            // With previous set, the missions view steps back one round before play is pressed.
            var missions = (MissionsView) Scene<IMissionsView>();
            missions.Open();
            if (previous)
            {
                missions.PreviousRoundClick();
            }

            missions.PlayClick();
            yield return WaitForScene("LocationSceneAlpha");
            // The location's path map loads on a worker thread; the scenario starts once it is there.
            yield return Frames(300, () => Scene<IGameView>().GetGameObject().activeSelf);
        }
    }
}
