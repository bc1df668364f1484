/*
 * Runs one round of the slacking-off game by reacting to Soap variables and events. While the
 * slack flag is true, a paused DOTween plays that raises the happiness value toward MaxHappyValue.
 * A second tween counts the meeting timer down from MaxWorkTime to zero, and a UnityTimer
 * schedules each boss turn after a random wait. If the slack and boss-turned flags are both true,
 * the round is lost; reaching MaxHappyValue first, or holding it when the countdown ends, wins.
 * Both outcomes kill the happiness tween and pause the countdown until the reset event rebuilds
 * the state.
 */
using DG.Tweening;
using GARTADOR.Utility;
using Obvious.Soap;
using Sonity;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityTimer;

/*本段是由 GARTADORKit Tools 自动生成的代码 ↓*/
namespace GARTADOR.Manager
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Seconds the happiness tween takes to reach MaxHappyValue; with 15 and a start of 0, the
        /// value rises by 1/15 per second held.
        /// </summary>
        [Header("Global Settings"), Tooltip("玩家快乐时间阈值")]
        [SerializeField] private float MaxHappyTime = 15;
        [SerializeField] private float MaxHappyValue = 1f;
        /// <summary>
        /// Used both as the countdown's start value and as its tween duration in seconds, so each
        /// unit lasts about one second.
        /// </summary>
        [Tooltip("会议倒计时")]
        [SerializeField] private int MaxWorkTime = 60;

        /// <summary>
        /// Bounds, in seconds, passed to Random.Range by DoBossLater when scheduling the next boss
        /// turn.
        /// </summary>
        [Header("Boss Settings")]
        [SerializeField] private float MinBossLaterRandomTime = 1f;
        [SerializeField] private float MaxBossLaterRandomTime = 3f;

        /// <summary>
        /// Each time the slack flag changes, one random sprite from the matching list is shown on
        /// the computer screen; an empty list leaves the current sprite.
        /// </summary>
        [Space, Header("List")]
        [SerializeField]

        private List<Sprite> List_摸鱼画面_Sprites = new List<Sprite>();

        [SerializeField]
        private List<Sprite> List_工作画面_Sprites = new List<Sprite>();

        [Space, Header("Var")]
        [SerializeField]
        private BoolVariable Bool_玩家摸鱼;

        [SerializeField]
        private BoolVariable Bool_老板回头;

        [SerializeField]
        private BoolVariable Bool_摸鱼成功;

        [SerializeField]
        private FloatVariable Float_快乐数值;

        [SerializeField]
        private IntVariable Int_游戏倒计时;

        /// <summary>
        /// Created paused by ResetHappyTweener, played while the slack flag is true and paused when
        /// it turns false. Both the win and fail handlers kill it and set it to null until the
        /// reset event rebuilds it.
        /// </summary>
        private Tweener happyTweener;
        private Tweener countdownTweener;
        /// <summary>
        /// Holds the last timer registered by DoBossLater; StopBossLater pauses it and the reset
        /// handler resumes it.
        /// </summary>
        private Timer bossTimer;

        [Space, Header("Event")]
        [SerializeField]
        private ScriptableEventNoParam Event_摸鱼成功;

        [SerializeField]
        private ScriptableEventNoParam Event_摸鱼失败;

        [SerializeField]
        private ScriptableEventNoParam Event_Reset游戏倒计时;

        [SerializeField]
        private ScriptableEventNoParam Event_游戏倒计时结束;

        [Space, Header("2D")]
        [SerializeField]
        private SpriteRenderer m_ComputerScreemSpriteRenderer;

        [SerializeField]
        private Sprite AngerIcon;

        [SerializeField]
        private Sprite ExpressionlessIcon;

        [SerializeField]
        private Sprite HappyIcon;

        [Space, Header("Animation")]
        [SerializeField]
        private Animator m_PlayerAnimator;

        [SerializeField]
        private Animator m_BossAnimator;

        /// <summary>
        /// Parameter names are hashed once, so SetBool and SetFloat avoid a string lookup on every
        /// call.
        /// </summary>
        private readonly int hash_玩家摸鱼 = Animator.StringToHash("摸鱼");
        private readonly int hash_老板回头 = Animator.StringToHash("回头");
        private readonly int hash_老板发现摸鱼 = Animator.StringToHash("发现摸鱼");
        private readonly int hash_摸鱼成功 = Animator.StringToHash("摸鱼成功");
        private readonly int hash_AnimationIndex = Animator.StringToHash("AnimationIndex");

        [Space, Header("HUD")]
        [SerializeField]
        private TMP_Text m_CountDown_Text;

        [SerializeField]
        private Image m_HappyStatusIcon;

        [SerializeField]
        private Text m_Text_文案;

        private string str_胜利文案;
        private string str_被抓文案;
        private string str_倒计时文案;

        [Space]
        [SerializeField]
        private SoundEvent m_BossAngerSE;

        [Header("Audio")]
        [SerializeField]
        private AudioSource m_BGMAudioSource;

        /// <summary>
        /// Read only in Start when building UniqueRandomNumber, so changing it at runtime has no
        /// effect.
        /// </summary>
        [SerializeField] private int m_MaxBlendTreeCount = 2;
        private UniqueRandomNumber m_UniqueRandomNumber_BlendTreeIndex;

        private void OnEnable()
        {
            // Each subscription has a matching removal in OnDisable; without it, handlers would
            // keep running on a disabled manager or be added twice on re-enable.
            Bool_玩家摸鱼.OnValueChanged += Bool_玩家摸鱼_OnValueChanged;
            Bool_老板回头.OnValueChanged += Bool_老板回头_OnValueChanged;
            Event_摸鱼成功.OnRaised += Event_摸鱼成功_OnRaised;
            Event_摸鱼失败.OnRaised += Event_摸鱼失败_OnRaised;
            Float_快乐数值.OnValueChanged += Float_快乐数值_OnValueChanged;
            Int_游戏倒计时.OnValueChanged += Int_游戏倒计时_OnValueChanged;
            Event_Reset游戏倒计时.OnRaised += Event_Reset游戏倒计时_OnRaised;
            Event_游戏倒计时结束.OnRaised += Event_游戏倒计时结束_OnRaised;
        }

        private void OnDisable()
        {
            Bool_玩家摸鱼.OnValueChanged -= Bool_玩家摸鱼_OnValueChanged;
            Bool_老板回头.OnValueChanged -= Bool_老板回头_OnValueChanged;
            Event_摸鱼成功.OnRaised -= Event_摸鱼成功_OnRaised;
            Event_摸鱼失败.OnRaised -= Event_摸鱼失败_OnRaised;
            Float_快乐数值.OnValueChanged -= Float_快乐数值_OnValueChanged;
            Int_游戏倒计时.OnValueChanged -= Int_游戏倒计时_OnValueChanged;
            Event_Reset游戏倒计时.OnRaised -= Event_Reset游戏倒计时_OnRaised;
            Event_游戏倒计时结束.OnRaised -= Event_游戏倒计时结束_OnRaised;
        }

        private void Start()
        {
            m_BGMAudioSource.Play();
            m_UniqueRandomNumber_BlendTreeIndex = new UniqueRandomNumber(m_MaxBlendTreeCount);
            InitAllCopywriting();
            // The icon bands are fixed at 0.5 and 1 and do not scale with MaxHappyValue: 0.3 shows
            // anger, 0.7 expressionless, and 1 or more (or a negative value) shows happy.
            if (Float_快乐数值.Value >= 0 && Float_快乐数值.Value < 0.5f)
            {
                m_HappyStatusIcon.sprite = AngerIcon;
            }
            else if (Float_快乐数值.Value >= 0.5f && Float_快乐数值.Value < 1f)
            {
                m_HappyStatusIcon.sprite = ExpressionlessIcon;
            }
            else
            {
                m_HappyStatusIcon.sprite = HappyIcon;
            }

            DoBossLater(MinBossLaterRandomTime, MaxBossLaterRandomTime);
            // Built from the variable's current value, so the tween starts wherever the asset's
            // value stands when the scene loads.
            ResetHappyTweener();
            Int_游戏倒计时.Value = MaxWorkTime;
            StartCountDown(0);
            SwitchComputerStatus();
            SwitchPlayerStatus();
        }

        /// <summary>
        /// 切换玩家摸鱼的状态
        /// </summary>
        /// <param name="callback"></param>
        private void Bool_玩家摸鱼_OnValueChanged(bool callback)
        {
            SwitchComputerStatus();
            SwitchPlayerStatus();
            if (callback)
            {
                // This handler checks the boss flag and the boss handler checks the slack flag, so
                // the round is lost whichever flag becomes true second.
                if (Bool_老板回头.Value)
                {
                    Event_摸鱼失败.Raise();
                }
                happyTweener.Play();
                // Setting the volume to 0 instead of pausing keeps the music's playback position;
                // releasing restores full volume.
                m_BGMAudioSource.volume = 0;
            }
            else
            {
                // Pausing keeps the happiness value where it stopped, so the next press continues
                // from it instead of starting over.
                happyTweener.Pause();
                m_BGMAudioSource.volume = 1;
            }
        }

        /// <summary>
        /// 切换老板的回头状态
        /// </summary>
        /// <param name="callback"></param>
        private void Bool_老板回头_OnValueChanged(bool callback)
        {
            SwitchBossStatus();
            if (callback)
            {
                if (Bool_玩家摸鱼.Value)
                {
                    Event_摸鱼失败.Raise();
                }
            }
            else
            {
                // A new random wait starts each time the boss flag returns to false.
                DoBossLater(MinBossLaterRandomTime, MaxBossLaterRandomTime);
            }
        }

        /// <summary>
        /// 开心数值变化监听，达到最大开心值时胜利
        /// </summary>
        /// <param name="callback"></param>
        private void Float_快乐数值_OnValueChanged(float callback)
        {
            // Bool_摸鱼成功 latches the win so further tween updates at or above the max do not raise
            // the event again. The reset event sets it back to false.
            if (Bool_摸鱼成功.Value)
            {
                return;
            }

            if (Float_快乐数值.Value >= MaxHappyValue)
            {
                Event_摸鱼成功.Raise();
                Bool_摸鱼成功.Value = true;
            }
        }

        /// <summary>
        /// 胜利
        /// </summary>
        private void Event_摸鱼成功_OnRaised()
        {
            m_Text_文案.text = str_胜利文案;
            happyTweener.Kill();
            happyTweener = null;
            // Pausing the countdown keeps it from reaching 0, which would settle the round a
            // second time.
            SwitchCountDownStatus(true);
            // Stops the boss from turning after a win by pausing its timer and freezing its
            // animator.
            StopBossLater();
            m_PlayerAnimator.SetBool(hash_摸鱼成功, true);
            m_BGMAudioSource.Pause();
        }

        /// <summary>
        /// 失败
        /// </summary>
        private void Event_摸鱼失败_OnRaised()
        {
            m_Text_文案.text = str_被抓文案;
            happyTweener.Kill();
            happyTweener = null;
            SwitchCountDownStatus(true);
            m_BossAnimator.SetBool(hash_老板发现摸鱼, true);
            // The null-conditional skips the anger sound when no SoundManager instance exists.
            SoundManager.Instance?.Play(m_BossAngerSE, this.transform);
            m_BGMAudioSource.Pause();
        }

        /// <summary>
        /// 倒计时变化监听，为 0 时结算胜负
        /// </summary>
        /// <param name="callback"></param>
        private void Int_游戏倒计时_OnValueChanged(int callback)
        {
            // On time-up, a value at or above MaxHappyValue still wins and anything lower loses;
            // with MaxHappyValue 1, a value of 0.8 at zero seconds loses.
            if (callback <= 0)
            {
                if (Float_快乐数值.Value >= MaxHappyValue)
                {
                    Event_摸鱼成功.Raise();
                }
                else
                {
                    Event_摸鱼失败.Raise();
                }

                // Raised after the result event, so its handler's text replaces the win or caught
                // text set just before.
                Event_游戏倒计时结束.Raise();
            }
        }

        /// <summary>
        /// 重新开始游戏
        /// </summary>
        private void Event_Reset游戏倒计时_OnRaised()
        {
            // Restart rewinds the countdown tween to its MaxWorkTime start and plays it again.
            countdownTweener.Restart();
            Int_游戏倒计时.Value = MaxWorkTime;
            Bool_摸鱼成功.Value = false;
            // This must come before ResetHappyTweener, which reads the value as the tween's start;
            // reversing them rebuilds the tween from the old value. The latch is already cleared
            // and 0 stays below MaxHappyValue, so this write does not raise the win event.
            Float_快乐数值.Value = 0;
            happyTweener?.Kill();
            ResetHappyTweener();
            // Undoes StopBossLater after a win.
            bossTimer.Resume();
            m_BossAnimator.speed = 1f;
            // Clearing these bools takes both animators out of the caught and win states.
            m_BossAnimator.SetBool(hash_老板发现摸鱼, false);
            m_PlayerAnimator.SetBool(hash_摸鱼成功, false);
            m_BGMAudioSource.Play();
        }

        /// <summary>
        /// 倒计时结束
        /// </summary>
        private void Event_游戏倒计时结束_OnRaised()
        {
            m_Text_文案.text = str_倒计时文案;
        }

        /// <summary>
        /// 切换工作画面的状态
        /// </summary>
        private void SwitchComputerStatus()
        {
            // The count checks matter because Random.Range(0, 0) returns 0, and indexing an empty
            // list would throw; the int overload excludes its upper bound, so the index stays in
            // range.
            if (Bool_玩家摸鱼.Value)
            {
                if (List_摸鱼画面_Sprites.Count <= 0)
                {
                    return;
                }

                int index = Random.Range(0, List_摸鱼画面_Sprites.Count);
                m_ComputerScreemSpriteRenderer.sprite = List_摸鱼画面_Sprites[index];
            }
            else
            {
                if (List_工作画面_Sprites.Count <= 0)
                {
                    return;
                }

                int index = Random.Range(0, List_工作画面_Sprites.Count);
                m_ComputerScreemSpriteRenderer.sprite = List_工作画面_Sprites[index];
            }
        }

        private void SwitchPlayerStatus()
        {
            m_PlayerAnimator.SetBool(hash_玩家摸鱼, Bool_玩家摸鱼.Value);
        }

        private void SwitchBossStatus()
        {
            m_BossAnimator.SetBool(hash_老板回头, Bool_老板回头.Value);
        }

        /// <summary>
        /// 切换倒计时的状态
        /// </summary>
        /// <param name="isPause"></param>
        private void SwitchCountDownStatus(bool isPause)
        {
            if (isPause)
            {
                countdownTweener.Pause();
            }
            else
            {
                countdownTweener.Play();
            }
        }

        /// <summary>
        /// The duration is always MaxWorkTime seconds, so with 60 and endValue 0 the value falls
        /// linearly by about one per second.
        /// </summary>
        private void StartCountDown(int endValue)
        {
            Int_游戏倒计时.Value = MaxWorkTime;
            countdownTweener = DOVirtual.Int(Int_游戏倒计时.Value, endValue, MaxWorkTime, newValue =>
            {
                Int_游戏倒计时.Value = newValue;
                // The text turns red at 5 or below: 6 shows black and 5 shows red.
                if (Int_游戏倒计时.Value <= 5)
                {
                    m_CountDown_Text.color = Color.red;
                }
                else
                {
                    m_CountDown_Text.color = Color.black;
                }
            }).SetEase(Ease.Linear);
            countdownTweener.Play();
        }

        private void ResetHappyTweener()
        {
            // The duration stays MaxHappyTime whatever the start value, so starting from 0.4 with
            // max 1 and 15 seconds still takes 15 seconds of holding. The tween is left paused
            // until the slack flag turns true.
            happyTweener = DOVirtual.Float(Float_快乐数值.Value, MaxHappyValue, MaxHappyTime, newValue =>
            {
                Float_快乐数值.Value = newValue;
                // These bands repeat the ones in Start; change both together to keep the icon
                // consistent.
                if (Float_快乐数值.Value >= 0 && Float_快乐数值.Value < 0.5f)
                {
                    m_HappyStatusIcon.sprite = AngerIcon;
                }
                else if (Float_快乐数值.Value >= 0.5f && Float_快乐数值.Value < 1f)
                {
                    m_HappyStatusIcon.sprite = ExpressionlessIcon;
                }
                else
                {
                    m_HappyStatusIcon.sprite = HappyIcon;
                }
            })
                .SetEase(Ease.Linear);
            happyTweener.Pause();
        }

        private float GenerateRandomNumber(float minTime, float maxTime)
        {
            // The float overload can return either bound, so bounds of 1 and 3 give any wait from
            // 1 to 3 seconds.
            return Random.Range(minTime, maxTime);
        }

        private void DoBossLater(float minTime, float maxTime)
        {
            // Resets the speed in case StopBossLater froze the animator.
            m_BossAnimator.speed = 1f;
            RandomBossBlendTreeIndex();
            float waitTime = GenerateRandomNumber(minTime, maxTime);
            // The timer only sets the animator's turn parameter. The Bool_老板回头 variable this
            // manager checks is set elsewhere, for example by Boss.DoBossAlert when it uses the
            // same asset.
            bossTimer = Timer.Register(waitTime, () =>
           {
               m_BossAnimator.SetBool(hash_老板回头, true);
               print("播放 老板预警+抓人动画!!!");
           });
        }

        private void StopBossLater()
        {
            bossTimer.Pause();
            // Speed 0 holds the boss animation on its current frame; DoBossLater and the reset
            // handler set it back to 1.
            m_BossAnimator.speed = 0f;
        }

        private void RandomBossBlendTreeIndex()
        {
            // Writing the number to the AnimationIndex float makes the boss animator pick a
            // blend-tree variant before the next turn.
            int randomNumber = m_UniqueRandomNumber_BlendTreeIndex.GetRandomNumber();
            print(randomNumber);
            m_BossAnimator.SetFloat(hash_AnimationIndex, randomNumber);
        }

        /// <summary>
        /// Fills the three result texts once from Start; the win, fail and time-up handlers only
        /// copy them into m_Text_文案.
        /// </summary>
        private void InitAllCopywriting()
        {
            str_胜利文案 = $"考虑到你的全力投入和无可挑剔的专注，我们决定给你的收入安上助推器。\n继续以你那迷人的效率征服世界！！\nBoss";
            str_被抓文案 = $"恭喜专业摸鱼，正式解放。愿海阔凭鱼跃！\n顺祝业余快乐。\nboss";
            str_倒计时文案 = $"会议结束，因为你听讲时愁眉苦脸的，老板认为你对他有意见！\n你被炒鱿鱼啦！";
        }
    }
}
/*本段是由 GARTADORKit Tools 自动生成的代码 ↑*/
