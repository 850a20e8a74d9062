/*
 * Runs an endless battle as a chain of wave groups. Start records the start time, shows the first
 * wave banner and starts the battlefield, and a timer then hands the current group's waves and
 * drops to WaveGenerator. When a non-final group has ended and no enemies remain, curWave advances
 * and the next banner and timer start. On the final group, the base flags WaveOver and ZeroEnemy
 * together trigger OnWin. A win, a loss or a forced exit stops the timer, computes the elapsed
 * time and sends the statistics, and the response updates progress and shows the result popups.
 */
using BriteVel;
using EldeVio.Battle;
using UnityEngine;
using static Settings.ResourcePath;

namespace Battle
{
    public class BattleMasterEndless : BattleMaster
    {
        private const float TIMEOUT_BETWEEN_WAVES = 3f;
        EldeVio.Request.EndlessBattleFinished.Statistics stats;
        int curWave;
        StageSettings.WaveGroup[] waveGroup;
        TimerSimpleMono timer;
        bool waveGroupEnded;

        public BattleMasterEndless(BattleSettings settings, string friendId)
            : base(settings, friendId, ResourceFolder.Battle_Autoloaded_Endless)
        {
            stats = new EldeVio.Request.EndlessBattleFinished.Statistics();
            waveGroup = settings.stageSettings.waveGroups;
            // The timer calls NextWave three seconds after each InitWave restarts it.
            timer = TimerSimpleMono.Build(TIMEOUT_BETWEEN_WAVES, NextWave);
        }
        public override void Start()
        {
            base.Start();

            // Holds the start time until GameOver replaces it with the elapsed time.
            stats.timeElapsed = Time.time;

            InitWave();
            BattleField.Start();
        }

        private void InitWave()
        {
            waveGroupEnded = false;
            Effect.Wave.Show(curWave + 1);
            timer.Restart();
        }

        private void NextWave()
        {
            WaveGenerator.SetWaveSettings(waveGroup[curWave].waves, GetDropItemDicByGroupIndex(curWave));
            WaveGenerator.Start();
        }

        protected override void GameOver()
        {
            base.GameOver();
            timer.Stop();
            stats.timeElapsed = Time.time - stats.timeElapsed;

            fullScrBlack.Show();
        }
        protected override void OnWin()
        {
            base.OnWin();
            // Lets SendStats' curWave - 1 report the final group index; with 5 groups, curWave 4
            // becomes 5, so the reported wave is 4.
            curWave++;
            SendStats();
        }
        protected override void OnLose()
        {
            base.OnLose();
            Devil.Finish();
            SendStats();
        }
        protected override void OnForceExit()
        {
            OnLose();
        }

        private void SendStats()
        {
            // On a loss curWave is the group in progress, so losing in group index 2 reports 1,
            // and the popup shows wave + 1.
            stats.wave = curWave - 1;

            Connection.Net.Request(new EldeVio.Request.EndlessBattleFinished(stageId, BuildItemStat(), stats, (EldeVio.Request.EndlessBattleFinished.Response data) =>
            {
                House.UserDataEndlessProgress.UpdateProgress(stageId, stats.wave, data.score);
                House.UserDataPresent.AddPresent(data.presents);

                MaisonGUI.PopupQuestClear_Endless.Show(stats.wave + 1, stats.timeElapsed, data.presents.Length, ShowCollectedItemPopup);
            }));
        }

        private bool IsLastWave()
        {
            // With 3 groups, curWave 2 gives 3 >= 3, so true.
            return curWave + 1 >= waveGroup.Length;
        }

        protected override void OnWaveEvent(WaveGenerator.Event waveEvent)
        {
            switch (waveEvent)
            {
                case WaveGenerator.Event.WaveGroupEnded:
                    waveGroupEnded = true;
                    // If the field is already empty when spawning ends, calling
                    // OnEnemyCountChanged(0) advances the wave without waiting for an enemy-count
                    // event.
                    if (IsLastWave())
                        BattleFlagAdd(BattleFlags.WaveOver);
                    else if (ConflictSideEnemy.GetAllOnField().Length == 0)
                        OnEnemyCountChanged(0);
                    break;
            }
        }
        protected override void OnEnemyCountChanged(int count)
        {
            if (count == 0)
            {
                if (!IsLastWave())
                {
                    // Advances only once spawning has ended and the field is empty, whichever
                    // happens second.
                    if (waveGroupEnded)
                    {
                        curWave++;
                        InitWave();
                    }
                }
                else
                {
                    BattleFlagAdd(BattleFlags.ZeroEnemy);
                }
            }
            else
            {
                BattleFlagRemove(BattleFlags.ZeroEnemy);
            }
        }
    }
}
