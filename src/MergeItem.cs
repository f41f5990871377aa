/*
 * Drives one slot of a merge grid: it holds a cube level, shows that level's Spine skin and plays
 * its drop, merge and idle animations, pays out coins on a repeating timer, and can show a gift
 * box that hides the cube until it is tapped or opened automatically. Almost every change of level
 * goes through SetLevel. SetLevel looks up the price row, recomputes income, rebuilds the
 * AutoGoldCreater, and then calls UpdateItem to refresh the visuals and send OnMergeRefresh. The
 * state shared between methods is m_AllowIncome, which decides whether a timer is built, and
 * m_Click, which stops the delayed auto-open once a tap has opened the box. SetLevel reads
 * m_Panel.bonusRate, so m_Panel must already be set when it runs with a level that has a table
 * row.
 */
using System;
using Qarth;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Playables;
using UnityEngine.Animations;
using Spine.Unity;

namespace SydaTia.Game
{
    public class MergeItem : MonoBehaviour
    {
        [SerializeField] private GameObject m_BoxRoot;
        /// <summary>
        /// Local offset of the cube inside the item root. It is used to snap the Spine object back
        /// after a drag and to compute cubeWorldPos.
        /// </summary>
        private Vector3 m_CubePos = new Vector3(2f, -64f, 0);
        [HeaderAttribute("ItemRoot")]
        [SerializeField] private GameObject m_ItemRoot;
        [SerializeField] private GameObject m_CubeItem;
        [SerializeField] private Image m_CubeImg;
        [SerializeField] private Text m_TxtLevel;
        [SerializeField] private Transform m_TranGold;
        [SerializeField] private Text m_TxtGoldl;
        [SerializeField] private Image m_ImgBox;
        [SerializeField] private Button m_BtnBox;
        [SerializeField] private SkeletonGraphic m_CubeSpine;
        [SerializeField] private Image m_ImgTableLight;
        [SerializeField] private Image m_ImgTouchCheck;
        private MergePanel m_Panel;
        private bool m_IsMoving;
        private int m_Level;
        private TDCubePrice m_Conf;
        private bool m_Click;
        public Vector3 cubeWorldPos
        {
            get { return m_ItemRoot.transform.TransformPoint(m_CubePos);}
        }

        public int Id;
        public Int64 perSecMoney;
        public bool allowIncome { get { return m_AllowIncome; } }
        /// <summary>
        /// SetLevel builds an income timer only while this is true. ShowBoxGift sets it before it
        /// calls SetLevel, so a slot showing a box gets no timer.
        /// </summary>
        private bool m_AllowIncome = true;
        /// <summary>
        /// Replaced on every SetLevel call. It stays null when the level has no price row or while
        /// income is blocked.
        /// </summary>
        public AutoGoldCreater m_AutoGoldCreator;
        public int Level { get { return m_Level;} }

        /// <summary>
        /// The box starts here, above the slot. BoxAnim then drops it to m_BoxTargetPos.y.
        /// </summary>
        private Vector3 m_BoxOriginPos = new Vector3(3.3f, 300f, 0);
        private Vector3 m_BoxTargetPos = new Vector3(3.3f, 8f, 0);
        private Vector3 m_BoxJumpPos = new Vector3(3.3f, 30f, 0);

        private Sequence m_GoldAnim;
        private Sequence m_BoxAnim;
        private Sequence m_ColorAnim;
        private Int64 m_GoldPerSec;

        /// <summary>
        /// When buy is true, the drop animation plays and idle loops after it ends. SetLevel runs
        /// before that, so the Idle that LoadCubeSpine started is replaced by the drop.
        /// </summary>
        public void SetItem(MergePanel panel, int level, bool buy = true)
        {
            m_Panel = panel;
            SetLevel(level);
            if(buy)
            {
                PlaySpinAnim((int) Cube_SpinAnimation.Drop, ()=>
                 {
                     PlaySpinAnim((int) Cube_SpinAnimation.Idle);
                 });
            }
            m_IsMoving = false;
        }

        public void SetLevel(int level)
        {
            if(level == 0)
            {
                m_Conf = null;
            }
            m_Level = level;
            m_Conf = TDCubePriceTable.GetData(m_Level);
            m_AutoGoldCreator = null;
            if(m_Conf != null)
            {
                // Example: profit_per_sec 100, bonusRate 1.5 and an income rate of 2 give 300,
                // truncated by the cast. This is the amount paid each time the timer fires.
                m_GoldPerSec = (Int64)(Helper.String2Int64(m_Conf.profit_per_sec) * m_Panel.bonusRate * DataClassHandler<GameData>.data.m_PlayerData.GetCurIncomeRate());
                // Integer division: 300 coins every 5-unit cycle gives perSecMoney 60, and 7 coins
                // every 5 gives 1.
                perSecMoney = m_GoldPerSec / m_Conf.per_circle_time;
                if(m_AllowIncome)
                {
                    // The callback reads m_GoldPerSec when it fires, but each SetLevel builds a
                    // new timer anyway.
                    m_AutoGoldCreator = new AutoGoldCreater(m_Conf.per_circle_time, ()=> 
                    {
                        CreateMoney(m_GoldPerSec);
                    });
                }
            }
            UpdateItem();
        }

        void UpdateItem()
        {
            if(m_Level == 0)
            {
                if(m_CubeItem)
                {
                    // Undoes any offset a drag left on the Spine object before the slot is hidden.
                    m_CubeSpine.transform.localPosition = m_CubePos;
                    m_CubeItem = null;
                }
                m_ItemRoot.gameObject.SetActive(false);
            }
            else
            {
                m_ItemRoot.gameObject.SetActive(true);
                if(m_CubeItem)
                {
                    m_CubeSpine.transform.localPosition = m_CubePos;
                    m_CubeItem = null;
                }
                // m_CubeItem also serves as the "slot has a cube" marker that MoveTo and TipsEff
                // check.
                m_CubeItem = m_CubeSpine.gameObject;
                LoadCubeSpine(m_Level);
                m_TxtLevel.text = m_Level.ToString();
            }
            TSingleton<EventSystem>.S.Send<EventID>(EventID.OnMergeRefresh);
        }

        public void Merge()
        {
            if(m_Conf != null)
            {
                // Experience comes from the row of the level being merged, before the level is
                // increased.
                DataClassHandler<GameData>.data.m_PlayerData.AddExp(m_Conf.merge_exp);
            }

            TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_MERGE);
            m_Level++;
            // Rebuilds the price row and the income timer for the new level.
            SetLevel(m_Level);
            if(m_Panel.GetCouldShowEff())
            {
                TMonoSingleton<EffectControl>.S.PlaySingleEff(Define.EFF_MERGE, m_CubeSpine.transform.TransformPoint(new Vector3(0,50,-0.1f)), m_ItemRoot.transform, 100);
            }
            PlaySpinAnim((int) Cube_SpinAnimation.Merge, ()=>
             {
                 PlaySpinAnim((int) Cube_SpinAnimation.Idle);
             });
            // The first-merge panel opens 0.5 seconds later, only when merge data reports a new
            // maximum level.
            if(DataClassHandler<GameData>.data.m_MergeData.CheckNewMaxLevel())
            {
                this.CallWithDelay(()=>
                {
                    TMonoSingleton<UIMgr>.S.OpenTopPanel<UIID>(UIID.FirstMergePanel, null, m_Level);
                }, 0.5f);
            }
            TSingleton<EventSystem>.S.Send<EventID>(EventID.OnIncomeAdd);
            ShowUpgradePanel(m_Level);
        }

        public void Remove()
        {
            SetLevel(0);
        }

        public void Sell()
        {
            // The sale price must be read from the current level's row before SetLevel(0) empties
            // the slot.
            Int64 cost = Helper.String2Int64(TDCubePriceTable.GetData(m_Level).plane_price);
            DataClassHandler<GameData>.data.m_PlayerData.AddCoin(cost);
            m_Panel.ShowCoinAddEff(cost, m_Level);
            SetLevel(0);
        }

        /// <summary>
        /// Moves the cube object in world space over 0.1 seconds. When the slot is empty it returns
        /// early, and onComplete never runs.
        /// </summary>
        public void MoveTo(Vector3 tarPos, TweenCallback onComplete = null)
        {
            if(m_CubeItem == null)
            {
                return;
            }
            m_CubeImg.transform.localPosition = m_CubePos;
            // Stops a move that is still running, so a new drag target overrides it instead of
            // fighting it.
            m_CubeItem.transform.DOKill();
            m_CubeItem.transform.DOMove(tarPos, 0.1f).OnComplete(onComplete);
        }

        public void TipsEff(bool Show)
        {
            if(Show)
            {
                // Flashing applies only to an occupied slot that is earning, not to a slot showing
                // a gift box.
                if(m_CubeItem != null && m_AllowIncome)
                {
                    if(this.m_ColorAnim != null)
                    {
                        // Kills the previous loop so that only one fade loop drives the Spine
                        // alpha.
                        m_ColorAnim.Kill(false);
                        m_ColorAnim = null;
                    }
                    this.m_ColorAnim = ColorAnim().Play();
                }
            }
            else
            {
                if(this.m_ColorAnim != null)
                {
                    m_ColorAnim.Kill(false);
                    m_ColorAnim = null;
                }
                // A fade killed part way would leave the cube translucent, so full opacity is
                // restored here.
                m_CubeSpine.color = new Color(1,1,1,1);
            }
        }

        public void OnSelected(bool drag)
        {
            // The cube is half transparent while it is being dragged and opaque otherwise.
            m_CubeSpine.color = drag ? new Color(1,1,1,0.5f) : new Color(1,1,1,1);
        }

        public void ShowBoxGift(bool show)
        {
            m_BoxRoot.gameObject.SetActive(show);
            m_AllowIncome = !show;
            // Both showing and hiding the box set the slot to the free cube level that the
            // free-level table gives for the current maximum level.
            int targetLevel = TDFreeLevelTable.GetData(DataClassHandler<GameData>.data.m_MergeData.GetMaxLevel()).free_Cube_level;
            SetLevel(targetLevel);
            m_CubeSpine.gameObject.SetActive(!show);
            m_TxtLevel.transform.parent.gameObject.SetActive(!show);
            // Levels above 9 use box sprite 2, and all other levels use sprite 1.
            int index = targetLevel > 9 ? 2 : 1;
            m_ImgBox.sprite = TSingleton<SpriteControl>.S.GetBoxSprite(index);
            m_ImgBox.transform.localPosition = m_BoxOriginPos;
            m_ImgBox.transform.localScale = Vector3.one;
            m_ImgTouchCheck.gameObject.SetActive(!show);
            // While the box shows, the touch-check image is hidden and ignores raycasts, so the
            // box button receives the tap.
            m_ImgTouchCheck.raycastTarget = !show;
            if(show)
            {
                if(m_BoxAnim != null)
                {
                    m_BoxAnim.Kill();
                }
                m_BoxAnim = BoxAnim();
                // After 10 seconds the box opens by itself, unless a tap has already opened it
                // (see m_Click).
                this.CallWithDelay(()=>
                {
                    AutoOpenBox();
                }, 10);
            }
        }

        public void ShowTableLight()
        {
            m_ImgTableLight.gameObject.SetActive(true);
            if(m_Panel.GetCouldShowEff())
            {
                TMonoSingleton<EffectControl>.S.PlaySingleEff(Define.EFF_TABLE_LIGHT, m_ImgTableLight.transform.TransformPoint(Vector3.zero), m_ImgTableLight.transform.parent, 50);
            }
            // The table light hides itself after 2 seconds.
            this.CallWithDelay(()=>
            {
                m_ImgTableLight.gameObject.SetActive(false);
            }, 2f);
        }

        void Awake()
        {
            m_BtnBox.onClick.AddListener(OnClickBox); 
        }

        private void CreateMoney(Int64 count)
        {
            ResetGoldText();
            m_TxtGoldl.text = "+" + Helper.FormatAmount(count);
            if(m_GoldAnim != null)
            {
                m_GoldAnim.Kill();
            }
            // Coins are added only in OnComplete, after the float-up animation finishes.
            m_GoldAnim = GoldAnim().OnComplete( ()=> 
            {
                DataClassHandler<GameData>.data.m_PlayerData.AddCoin(count);
            });
        }

        private void ResetGoldText()
        {
            m_TranGold.gameObject.SetActive(true);
            m_TranGold.transform.localPosition = Vector3.zero;
            m_TxtGoldl.color = new Color(1,1,1,1);
            m_TxtGoldl.text = "";
        }

        private void OnClickBox()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_OpenBox);
            // Tells the pending AutoOpenBox that the box was already opened by hand.
            m_Click = true;
            m_AllowIncome = true;
            m_ImgBox.transform.DOKill();
            // The box grows to 1.2 times its size in 0.2 seconds, then the slot switches back to
            // showing the cube with income on.
            m_ImgBox.transform.DOScale(Vector3.one * 1.2f, 0.2f).OnComplete(()=>
            {
                if(m_Panel.GetCouldShowEff())
                {
                    TMonoSingleton<EffectControl>.S.PlaySingleEff(Define.EFF_OPENBOX, m_BoxRoot.transform.TransformPoint(new Vector3(0, -5, 0)), m_ItemRoot.transform, 100);
                }
                ShowBoxGift(false);
            });
        }

        private void AutoOpenBox()
        {
            // A tap already opened this box, so the flag is cleared for the next box and nothing
            // else happens.
            if(m_Click)
            {
                m_Click = false;
                return;
            }
            TMonoSingleton<AudioMgr>.S.PlaySound(Define.AUDIO_OpenBox);
            m_AllowIncome = true;
            m_ImgBox.transform.DOKill();
            m_ImgBox.transform.DOScale(Vector3.one * 1.2f, 0.2f).OnComplete(()=>
            {
                if(m_Panel.GetCouldShowEff())
                {
                    TMonoSingleton<EffectControl>.S.PlaySingleEff(Define.EFF_OPENBOX, m_BoxRoot.transform.TransformPoint(new Vector3(0, -5, 0)), m_ItemRoot.transform, 100);
                }
                ShowBoxGift(false);
            });
        }

        private void ShowUpgradePanel(int level)
        {
            // Example: with max level 12, merging into level 5 gives 12 - 4 - 5 = 3, so row 3's
            // rate is used. Merging into level 9 gives -1, and no panel is offered.
            int index = DataClassHandler<GameData>.data.m_MergeData.GetMaxLevel() - 4 - level;
            int ran = RandomHelper.Range(1, 101);
            if(index < 0 || index > 5)
            {
                return;
            }
            else
            {
                // The roll is checked against the row's rate as a percentage. The panel opens 0.5
                // seconds later and receives the level and this slot's Id.
                if(ran <= TDFreeCubeLevelUpTable.GetData(index).rate)
                {
                    this.CallWithDelay(()=>
                    {
                        TMonoSingleton<UIMgr>.S.OpenTopPanel<UIID>(UIID.CubeUpdatePanel, null, level, Id);
                    }, 0.5f);
                }
            }
        }

        private void LoadCubeSpine(int level)
        {
            if(level == 0)
            {
                // An empty slot resets to the default skin with no animation.
                m_CubeSpine.AnimationState.ClearTracks();
                m_CubeSpine.Skeleton.SetSkin("default");
                m_CubeSpine.Skeleton.SetSlotsToSetupPose();
            }
            else
            {
                m_CubeSpine.AnimationState.ClearTracks();
                // The skin name is built by formatting Define.PLAYER_CUBE with the level. It is
                // reset to its setup pose before idle starts.
                m_CubeSpine.Skeleton.SetSkin(string.Format(Define.PLAYER_CUBE, level));
                m_CubeSpine.Skeleton.SetSlotsToSetupPose();
                PlaySpinAnim((int) Cube_SpinAnimation.Idle);
            }
        }

        private void PlaySpinAnim(int anim, Action onComplete = null)
        {
            string name = null;
            bool loop = false;
            // Idle keeps a delay of 0, so its callback would run almost at once.
            float time = 0f;
            switch(anim)
            {
                case (int) Cube_SpinAnimation.Idle:
                    loop = true;
                    name = "idle";
                    break;
                case (int) Cube_SpinAnimation.Merge:
                    name = "merge";
                    // The delay equals the clip length, so onComplete runs when the one-shot
                    // animation ends.
                    time = m_CubeSpine.Skeleton.data.FindAnimation(name).duration;
                    break;
                case (int) Cube_SpinAnimation.Drop:
                    name = "drop";
                    time = m_CubeSpine.Skeleton.data.FindAnimation(name).duration;
                    break;
            }
            // Track 0 replaces whatever animation was playing.
            m_CubeSpine.AnimationState.SetAnimation(0, name, loop);
            if(onComplete != null)
            {
                this.CallWithDelay(()=>
                {
                    onComplete();
                }, time);
            }
        }

        private Sequence GoldAnim()
        {
            // The text rises to y 80 in 0.4 seconds. At 0.5 seconds it rises to 120 and fades out
            // together, because Join starts with the last inserted tween, so the whole animation
            // takes 0.7 seconds.
            return DOTween.Sequence().Insert(0, m_TranGold.DOLocalMoveY(80, 0.4f))
                                     .Insert(0.5f, m_TranGold.DOLocalMoveY(120, 0.2f))
                                     .Join(m_TxtGoldl.DOFade(0, 0.2f));
        }

        private Sequence BoxAnim()
        {
            // The box drops to y 8 in 0.2 seconds, then punches its scale by 0.5 at 0.25 seconds.
            return DOTween.Sequence().Insert(0, m_ImgBox.transform.DOLocalMoveY(m_BoxTargetPos.y, 0.2f))
                                     .Insert(0.25f, m_ImgBox.transform.DOPunchScale(new Vector3(0.5f, 0.5f, 1), 0.2f, 10, 1));
        }

        private Sequence ColorAnim()
        {
            // Each fade-out and fade-in cycle takes 0.6 seconds and repeats without end until it
            // is killed.
            return DOTween.Sequence()
                .Append(m_CubeSpine.DOFade(0, 0.3f))
                .Append(m_CubeSpine.DOFade(1, 0.3f))
                .SetLoops(-1);
        }
    }

    /// <summary>
    /// A TimeCreater whose Create override forwards to the action supplied by MergeItem, so each
    /// cycle credits one coin payout.
    /// </summary>
    public class AutoGoldCreater : TimeCreater
    {
        private Action m_CreateCall;
        /// <summary>
        /// Stores the callback, then passes the interval to Init and Allow.
        /// </summary>
        public AutoGoldCreater(float time, Action call):base(time)
        {
            m_CreateCall = call;
            Init(time);
            Allow(time);
        }

        public override void Create()
        {
            if(m_CreateCall != null)
            {
                m_CreateCall();
            }
        }
    }
}
