/*
 * Runs the merge board screen, where bought cubes fill table slots and are dragged onto each other
 * to merge, swapped between slots or dropped in a delete area to sell. OnUIInit collects the slot
 * items, wires the buttons, subscribes to game events and to EasyTouch's global touch events,
 * which BeforDestroy removes again. OnOpen rebuilds the slots from the saved MergeData, and the
 * OnMergeRefresh event writes the slot states back. Touch start, down and up share m_SelectItem as
 * the current drag; a new drag cannot begin until it is cleared. While canUpdate is set, Update
 * ticks each slot's gold creator and a GiftCreator that offers a gift box in the first empty slot.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using Qarth;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class MergePanel : AbstractAnimPanel
    {
        #region 序列化变量

        /// <summary>
        /// Scene references assigned in the inspector; m_MergeItems is replaced at init by the
        /// MergeItem children found under m_MergeRoot.
        /// </summary>
        [SerializeField] private Button m_BtnStart;
        [SerializeField] private Button m_BtnShop;
        [SerializeField] private Button m_BtnDouble;
        [SerializeField] private BuyButton m_BuyButton;

        [SerializeField] private List<MergeItem> m_MergeItems;
        [SerializeField] private Transform m_MoveIcon;
        [SerializeField] private Image m_MoveImg;
        [SerializeField] private Transform m_MergeRoot;
        [SerializeField] private Transform m_RenderRoot;

        [SerializeField] private Button m_BtnPlayer;

        //获得收益Text ，收益动效
        [SerializeField] private Text m_TxtCoinAdd;

        [SerializeField] private UICurrencyCollect m_CoinAddAnim;

        //垃圾桶光效
        [SerializeField] private Transform m_TranGabage;

        [SerializeField] private Text m_TxtIncomeRate;
        [SerializeField] private Text m_TxtSpeedUpRate;

        //角色Spine
        [SerializeField] private SkeletonGraphic m_SpinePlayer;

        #endregion

        #region MyRegion

        /// <summary>
        /// Slot being dragged; non-null from a valid touch start until the drop is resolved, and it
        /// blocks new drags meanwhile.
        /// </summary>
        private MergeItem m_SelectItem;
        private Tweener m_MoveIconAnim;

        private MergeData m_MergeData;
        private Vector3 m_CubePos = new Vector3(0, 0f, -29f);
        private Vector3 m_CubeEuler = new Vector3(-62, -180, 133);
        private Vector3 m_CubeScale = new Vector3(70, 70, 70);
        private Sequence m_GabageAnim;
        private Sequence m_AddCoinSeq;

        /// <summary>
        /// Position that the next unlock will open, captured before MergeData changes so
        /// OnMergeTableUnlock can light that slot; -1 means none.
        /// </summary>
        private int m_NextWillUnlockPos = -1;
        private CubeControl m_cubeControl;

        /// <summary>
        /// Gates Update; cleared when the panel is hidden or closed and set again on open or when
        /// returning to the merge screen.
        /// </summary>
        private bool canUpdate = true;

        private GameObject m_DragGo;

        //角色变化 Spine
        private GameObject m_CurPlayerGo;

        //增产生金币
        private float timeInterval = 60f;
        /// <summary>
        /// Passed AutoGiveGift with timeInterval, 60, and ticked with Time.deltaTime only while a
        /// slot is empty.
        /// </summary>
        private GiftCreator m_GiftCreator;

        /// <summary>
        /// Boost multiplier shown as a percentage in RefreshUI; stays 1 until OnBoostChange
        /// receives a value.
        /// </summary>
        private int m_BonusRate = 1;

        public int bonusRate => m_BonusRate;
        #endregion

        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_cubeControl = TMonoSingleton<CubeControl>.S;
            m_cubeControl.InitPool();
            m_BtnDouble.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySound(AudioID.Effect_Open.ToString());
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.ShopPanel);
            });
            m_BtnStart.onClick.AddListener(OnClickStart);
            m_BtnShop.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySound(AudioID.Effect_Open.ToString());
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.CharacterShopPanel);
            });
            m_BtnPlayer.onClick.AddListener(() =>
            {
                TMonoSingleton<AudioMgr>.S.PlaySound(AudioID.Effect_Open.ToString());
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.PlayerInfoPanel);
            });
            //Init MergeItems
            var spTemp = m_MergeRoot.GetComponentsInChildren<MergeItem>();
            // Slot Id equals its index under m_MergeRoot, and saved data at index i is applied to
            // m_MergeItems[i], so the hierarchy order must match the save order. Every slot starts
            // hidden until InitMerge shows the unlocked ones.
            m_MergeItems = new List<MergeItem>(spTemp);
            for (int i = 0; i < m_MergeItems.Count; i++)
            {
                m_MergeItems[i].Id = i;
                m_MergeItems[i].gameObject.SetActive(false);
            }

            m_MergeData = DataClassHandler<GameData>.data.m_MergeData;
            //增产
            m_GiftCreator = new GiftCreator(timeInterval, AutoGiveGift);
            m_BuyButton.Init(this);
            //Regsiter

            this.RegisterEvent(EventID.OnMergeRefresh, AutoSaveMergeData);
            this.RegisterEvent(EventID.OnMergeMaxLevelRefresh, OnNewMergeMaxLevel);
            this.RegisterEvent(EventID.OnMergeTableUnlock, OnMergeTableUnlock);
            this.RegisterEvent(EventID.OnBuyCubeSuccess, BuyCubeSuccess);
            this.RegisterEvent(EventID.OnBackToMerge, OnBackToMerge);
            this.RegisterEvent(EventID.OnSelectPlayer, OnPlayerChange);
            this.RegisterEvent(EventID.OnBoostChange, OnBoostChange);
            this.RegisterEvent(EventID.OnBonusChange, OnBonusChange);
            this.RegisterEvent(EventID.OnCubeUpgradeSuccess, OnCubeUpgradeSuccess);
            // After a level-up, opens one more slot only while the new level's max_plane is below
            // Define.INIT_MERGE_POS_ALL_COUNT.
            this.RegisterEvent(EventID.OnLevelAdd, (k, p) => { if (TDPlayerLevelTable.GetData(DataClassHandler<GameData>.data.m_PlayerData.level).max_plane < Define.INIT_MERGE_POS_ALL_COUNT) UnlockNextPos(); });
            // EasyTouch events are static, so the panel must unsubscribe in BeforDestroy or the
            // handlers would outlive it.
            EasyTouch.On_TouchStart += On_TouchStart;
            EasyTouch.On_TouchDown += On_TouchDown;
            EasyTouch.On_TouchUp += On_TouchUp;
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            canUpdate = true;
            OpenDependPanel(UIID.MoneyPanel, 1);
            InitMerge();
            RefreshUI();
            // The saved current player level picks the Spine skin; 0 gives the default skin.
            LoadNewPlayer(m_MergeData.CurPlayerLevel);
            m_NextWillUnlockPos = m_MergeData.GetNextWillUnlockPosID();
        }

        private void OnClickStart()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(AudioID.Effect_Click.ToString());
            CloseDependPanel(UIID.PlayerInfoPanel);
            HideSelfPanel();
            TMonoSingleton<LevelControl>.S.StartLevel();
        }


        public override void OnBecomeHide()
        {
            base.OnBecomeHide();
            canUpdate = false;
        }

        protected override void OnClose()
        {
            base.OnClose();
            canUpdate = false;
        }

        protected override void BeforDestroy()
        {
            base.BeforDestroy();
            EasyTouch.On_TouchStart -= On_TouchStart;
            EasyTouch.On_TouchDown -= On_TouchDown;
            EasyTouch.On_TouchUp -= On_TouchUp;
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        public void ShowMoveIcon(int level)
        {
            m_MoveImg.sprite = TSingleton<SpriteControl>.S.GetPlayerSprite(level);
            m_MoveIcon.gameObject.SetActive(true);
            m_MoveIcon.transform.SetAsLastSibling();
        }

        public void HideMoveItem()
        {
            m_MoveIcon.gameObject.SetActive(false);
        }

        public void UnlockNextPos()
        {
            m_NextWillUnlockPos = m_MergeData.GetNextWillUnlockPosID();
            m_MergeData.UnlockNextPos();
        }

        /// <summary>
        /// Returns false without placing anything when there is no empty slot or when the coin
        /// check fails; otherwise the cube appears in the lowest empty position reported by
        /// MergeData, its buy count rises by one and OnIncomeAdd is sent.
        /// </summary>
        public bool OnClickBuyCube(int level)
        {
            if (m_MergeData.GetFirstEmptyPos() == -1)
            {
                Log.e("没有空位！");
                return false;
            }

            if (!DataClassHandler<GameData>.data.m_PlayerData.AddCoin(0))
            {
                Log.e("钱不够！");
                return false;
            }

            int emptyPos = m_MergeData.GetFirstEmptyPos();
            m_MergeItems[emptyPos].SetItem(this, level, true);
            m_MergeData.AddBuyTimes(level, 1);
            TSingleton<EventSystem>.S.Send(EventID.OnIncomeAdd);
            return true;
        }


        /// <summary>
        /// 拖拽相关事件
        /// </summary>
        /// <param name="gesture"></param>
        private void On_TouchStart(Gesture gesture)
        {
            if (m_SelectItem != null) return;
            // Marked as over GUI so that GetCurrentFirstPickedUIElement returns the UI element
            // under the finger.
            gesture.isOverGui = true;
            GameObject receiver = gesture.GetCurrentFirstPickedUIElement();
            if (receiver == null) return;
            // The picked element is a child of the slot, so the MergeItem sits on its parent; any
            // other UI element gives null and nothing is dragged.
            m_SelectItem = receiver.transform.parent.GetComponent<MergeItem>();
            if (m_SelectItem != null)
            {
                // 只触发有角色的cell
                if (m_SelectItem.Level > 0)
                {
                    ShowMoveIcon(m_SelectItem.Level);
                    m_SelectItem.OnSelected(true);
                    TMonoSingleton<AudioMgr>.S.PlaySound(AudioID.Effect_Pick.ToString());
                    //提示相同等级的
                    if (m_MergeData.GetSameLevelList(m_SelectItem.Id, m_SelectItem.Level) != null &&
                        m_MergeData.GetSameLevelList(m_SelectItem.Id, m_SelectItem.Level).Count > 0)
                    {
                        // Each entry is a slot index with the same level; the inner loop lights
                        // the slot whose index equals it. Lighting every match shows the player
                        // where a merge is possible.
                        List<int> list = m_MergeData.GetSameLevelList(m_SelectItem.Id, m_SelectItem.Level);
                        for (int i = 0; i < list.Count; i++)
                        {
                            for (int j = 0; j < m_MergeItems.Count; j++)
                            {
                                if (list[i] == j)
                                {
                                    m_MergeItems[j].TipsEff(true);
                                }
                            }
                        }
                    }
                }
                else
                {
                    m_SelectItem = null;
                }
            }
        }

        private void On_TouchDown(Gesture gesture)
        {
            if (m_SelectItem == null) return;
            //拖拽，移动Icon
            m_MoveIcon.position = TMonoSingleton<UIMgr>.S.uiRoot.uiCamera.ScreenToWorldPoint(gesture.position);
            m_MoveIcon.SetLocalZ(0);
        }

        private void On_TouchUp(Gesture gesture)
        {
            if (m_SelectItem == null) return;
            for (int i = 0; i < m_MergeItems.Count; i++)
            {
                // Clears the same-level highlights on every slot before the drop is resolved.
                m_MergeItems[i].TipsEff(false);
            }

            m_SelectItem.OnSelected(false);


            gesture.isOverGui = true;
            var receiver = gesture.GetCurrentFirstPickedUIElement();
            // Dropping over no UI element sends the icon back and ends the drag.
            if (receiver == null) { MoveBackToSelect(); m_SelectItem = null; return; }
            MergeItem mergeItem = receiver.transform.parent.GetComponent<MergeItem>();
            if (mergeItem == null)
            {
                // The only non-slot target that acts is the element named "DeleteArea"; any other
                // leaves the cube in place and sends the icon back.
                if (receiver.name == "DeleteArea")
                {
                    if (m_GabageAnim != null)
                    {
                        // Any running bounce of the bin is killed first so two squash tweens never
                        // fight over its scale.
                        m_GabageAnim.Kill(false);
                    }

                    TMonoSingleton<AudioMgr>.S.PlaySound(AudioID.Effect_Sell.ToString());
                    m_GabageAnim = GabageAnim(m_TranGabage);
                    m_SelectItem.Sell();
                    HideMoveItem();
                }
                else
                {
                    TMonoSingleton<AudioMgr>.S.PlaySound(AudioID.Effect_Drop.ToString());

                    // Move back to origin position
                    MoveBackToSelect();
                }

                m_SelectItem = null;
                return;
            }

            // A different slot at the same level merges: the dragged slot is emptied and the
            // target is upgraded. Dropping onto its own slot falls to the last branch.
            if (mergeItem != m_SelectItem && mergeItem.Level == m_SelectItem.Level)
            {
                //merge
                m_SelectItem.Remove();
                mergeItem.Merge();
                HideMoveItem();
                m_SelectItem = null;
            }
            else if (mergeItem != m_SelectItem && mergeItem.Level != m_SelectItem.Level)
            {
                //换位置
                TMonoSingleton<AudioMgr>.S.PlaySound(AudioID.Effect_Drop.ToString());

                int selectLevel = mergeItem.Level;
                // An empty target (level 0) means only the dragged cube moves; otherwise both
                // cubes move toward each other's positions.
                if (selectLevel == 0)
                {
                    m_SelectItem.MoveTo(mergeItem.cubeWorldPos, () =>
                    {
                        mergeItem.SetLevel(m_SelectItem.Level);
                        m_SelectItem.SetLevel(selectLevel);
                        // m_SelectItem is cleared only when the move finishes, so no new drag can
                        // start during the swap. Levels are swapped then, e.g. 3 onto 5 leaves 5
                        // in the source slot and 3 in the target.
                        m_SelectItem = null;
                    });
                }
                else
                {
                    mergeItem.MoveTo(m_SelectItem.cubeWorldPos, null);
                    m_SelectItem.MoveTo(mergeItem.cubeWorldPos, () =>
                    {
                        mergeItem.SetLevel(m_SelectItem.Level);
                        m_SelectItem.SetLevel(selectLevel);
                        m_SelectItem = null;
                    });
                }

                HideMoveItem();
            }
            else
            {
                TMonoSingleton<AudioMgr>.S.PlaySound(AudioID.Effect_Drop.ToString());
                // Move back to origin position
                MoveBackToSelect();
                m_SelectItem = null;
            }
        }

        private void MoveBackToSelect()
        {
            if (m_SelectItem == null) return;
            // Flies the icon back to the selected slot over 0.1 seconds and hides it at the end;
            // it does nothing once the selection is cleared.
            m_MoveIconAnim = m_MoveIcon.transform.DOMove(m_SelectItem.transform.position, 0.1f)
                .OnComplete(() => { HideMoveItem(); });
        }


        /// <summary>
        /// Shows unlocked slots (isLock 0) with their saved level without the purchase effect, and
        /// hides locked ones.
        /// </summary>
        private void InitMerge()
        {
            List<MergeItemData> dataTemp = m_MergeData.GetMergeData();
            for (int i = 0; i < dataTemp.Count; i++)
            {
                if (dataTemp[i].isLock == 0)
                {
                    m_MergeItems[i].gameObject.SetActive(true);
                    m_MergeItems[i].SetItem(this, dataTemp[i].level, false);
                }
                else
                {
                    m_MergeItems[i].gameObject.SetActive(false);
                }
            }
        }

        private void OnMergeTableUnlock(int key, params object[] param)
        {
            List<MergeItemData> dataTemp = m_MergeData.GetMergeData();
            for (int i = 0; i < dataTemp.Count; i++)
            {
                if (dataTemp[i].isLock == 0)
                {
                    m_MergeItems[i].gameObject.SetActive(true);
                    m_MergeItems[i].SetItem(this, dataTemp[i].level, false);
                }
                else
                {
                    m_MergeItems[i].gameObject.SetActive(false);
                }
            }

            // Lights the slot that was just unlocked, then looks up the following one for the next
            // unlock.
            if (m_NextWillUnlockPos != -1)
            {
                m_MergeItems[m_NextWillUnlockPos].ShowTableLight();
                m_NextWillUnlockPos = m_MergeData.GetNextWillUnlockPosID();
            }
        }

        /// <summary>
        /// Rebuilds the whole save list from the slots: a slot active in the hierarchy counts as
        /// unlocked, inactive as locked, and each level is copied as it is.
        /// </summary>
        private void AutoSaveMergeData(int key, params object[] param)
        {
            List<MergeItemData> dataList = new List<MergeItemData>();
            for (int i = 0; i < m_MergeItems.Count; i++)
            {
                MergeItemData data = new MergeItemData();
                data.id = i;
                data.isLock = m_MergeItems[i].gameObject.activeInHierarchy == true ? 0 : 1;
                data.level = m_MergeItems[i].Level;
                dataList.Add(data);
            }

            m_MergeData.SetMergeData(dataList);
        }


        private void OnNewMergeMaxLevel(int key, params object[] param)
        {
        }

        /// <summary>
        /// param[0] is the cube level and param[1] the count. Each cube takes the first empty slot;
        /// when the board fills mid-way the rest are dropped, e.g. buying 3 with 2 empty slots
        /// places 2 and logs an error.
        /// </summary>
        private void BuyCubeSuccess(int key, params object[] param)
        {
            //Fill ,group or move to position...
            if (m_MergeData.GetFirstEmptyPos() == -1)
            {
                Log.e("没有空位！");
                return;
            }

            for (int i = 0; i < (int) param[1]; i++)
            {
                int emptyPos = m_MergeData.GetFirstEmptyPos();
                if (emptyPos == -1)
                {
                    Log.e("没有空位！");
                    return;
                }

                m_MergeItems[emptyPos].SetItem(this, (int) param[0], true);
                m_MergeData.AddBuyTimes((int) param[0], 1);
                TSingleton<EventSystem>.S.Send(EventID.OnIncomeAdd);
            }
        }

        private void OnBackToMerge(int key, params object[] param)
        {
            ShowSelfPanel();
            canUpdate = true;
            OpenDependPanel(UIID.MoneyPanel, 1);
            LoadNewPlayer(m_MergeData.CurPlayerLevel);
        }

        private void OnPlayerChange(int key, params object[] param)
        {
            LoadNewPlayer(m_MergeData.CurPlayerLevel);
        }

        /// <summary>
        /// param[0], when present, becomes the new bonus rate; occupied slots get SetLevel with
        /// their own level again so they refresh under the new rate, then the labels are redrawn.
        /// </summary>
        private void OnBoostChange(int key, params object[] param)
        {
            if (param != null)
                m_BonusRate = (int) param[0];
            foreach (var item in m_MergeItems) if (item.Level > 0) item.SetLevel(item.Level);
            RefreshUI();
        }

        private void OnBonusChange(int key, params object[] param)
        {
            RefreshUI();
        }

        /// <summary>
        /// param[0] is the new level and param[1] the slot index; the slot is set without the
        /// purchase effect and its table light is shown.
        /// </summary>
        private void OnCubeUpgradeSuccess(int key, params object[] param)
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(AudioID.Effect_OpenBox.ToString());
            m_MergeItems[(int) param[1]].SetItem(this, (int) param[0], false);
            m_MergeItems[(int) param[1]].ShowTableLight();
        }


        private void Update()
        {
            if (!canUpdate)
                return;
            Tick(Time.deltaTime);
        }

        private void Tick(float time)
        {
            for (int i = 0; i < m_MergeItems.Count; i++)
            {
                if (m_MergeItems[i].m_AutoGoldCreator != null)
                    m_MergeItems[i].m_AutoGoldCreator.Tick(time);
            }

            // The gift timer pauses while the board is full, so a gift only comes once there is
            // room for it.
            if (m_MergeData.GetFirstEmptyPos() != -1)//如果有空位
                m_GiftCreator.Tick(time);
        }

        #region 垃圾桶 & 增产礼物
        /// <summary>
        /// Squash-and-stretch on the bin: each step sets Y and, joined at the same time, X for 0.1
        /// seconds, at 0, 0.1, 0.2 and 0.3, ending at scale 1 after 0.4 seconds.
        /// </summary>
        private Sequence GabageAnim(Transform tran)
        {
            return DOTween.Sequence()
                .Insert(0, tran.DOScaleY(0.5f, 0.1f))
                .Join(tran.DOScaleX(1.5f, 0.1f))
                .Insert(0.1f, tran.DOScaleY(1.2f, 0.1f))
                .Join(tran.DOScaleX(0.8f, 0.1f))
                .Insert(0.2f, tran.DOScaleY(0.9f, 0.1f))
                .Join(tran.DOScaleX(1.1f, 0.1f))
                .Insert(0.3f, tran.DOScaleY(1f, 0.1f))
                .Join(tran.DOScaleX(1, 0.1f));
        }
        #endregion

        #region 金币方面
        /// <summary>
        /// 获得收益 Coin Text 动画
        /// </summary>
        /// <returns></returns>
        private Sequence AddCoinAnim()
        {
            // Fades the coin text in over 0.1 seconds, holds it, and fades it out from 0.6, ending
            // at 0.7 seconds.
            return DOTween.Sequence()
                .Insert(0, m_TxtCoinAdd.DOFade(1f, 0.1f))
                .Insert(0.6f, m_TxtCoinAdd.DOFade(0, 0.1f));
        }

        public void ShowCoinAddEff(long coinCount, int effCount)
        {
            // Plays the currency burst with effCount icons, and only when it finishes shows the
            // gained amount.
            m_CoinAddAnim.BoombToCollectCurrency(effCount, (() => { ShowAddCoinText(coinCount); }));
        }

        private void ShowAddCoinText(long coin)
        {
            // Starts fully transparent so the fade-in shows the new amount from zero alpha.
            m_TxtCoinAdd.color = new Color(1, 1, 1, 0);
            m_TxtCoinAdd.gameObject.SetActive(true);
            m_TxtCoinAdd.text = "+" + BigIntToShortHelper.BigToShortString(coin);

            if (m_AddCoinSeq != null)
            {
                // A previous sequence is killed without completing, so a quick second reward
                // restarts the fade instead of hiding the text half-way.
                m_AddCoinSeq.Kill(false);
            }

            m_AddCoinSeq = AddCoinAnim().OnComplete(() => { m_TxtCoinAdd.gameObject.SetActive(false); });
        }

        public bool GetCouldShowEff()
        {
            // True when no other panel sits above MergePanel in the scene.
            return !TMonoSingleton<UIMgr>.S.HasTopPanelInScene(UIID.MergePanel);
        }

        #endregion

        #region 角色Spine

        private void LoadNewPlayer(int level)
        {
            //更改角色Spine
            LoadCubeSpine(level);
        }

        #endregion

        private void RefreshUI()
        {
            m_TxtIncomeRate.text =
                string.Format("收益X{0}", DataClassHandler<GameData>.data.m_PlayerData.GetCurIncomeRate() * 100 + "%");
            m_TxtSpeedUpRate.text = string.Format("加速X{0}", m_BonusRate * 100 + "%");
        }
        #region Cube Spine

        /// <summary>
        /// Tracks are cleared and slots reset to setup pose after each skin change so no attachment
        /// of the old skin stays; level 0 uses the default skin with no animation.
        /// </summary>
        private void LoadCubeSpine(int level)
        {
            if (level == 0)
            {
                m_SpinePlayer.AnimationState.ClearTracks();
                m_SpinePlayer.Skeleton.SetSkin("default");
                m_SpinePlayer.Skeleton.SetSlotsToSetupPose();
            }
            else
            {
                m_SpinePlayer.AnimationState.ClearTracks();
                m_SpinePlayer.Skeleton.SetSkin(string.Format(Define.PLAYER_CUBE, level));
                m_SpinePlayer.Skeleton.SetSlotsToSetupPose();
                //Idle动作 自身播放
                PlaySpinAnim((int) Cube_SpinAnimation.Idle);
            }
        }

        /// <summary>
        /// Idle loops with a duration of 0; merge and drop read their length from the skeleton
        /// data. onComplete runs after that duration, so for idle it is called right away.
        /// </summary>
        private void PlaySpinAnim(int anim, Action onComplete = null)
        {
            string animName = null;
            bool animLoop = false;
            float animDuration = 0f;
            switch (anim)
            {
                case (int) Cube_SpinAnimation.Idle:
                    animLoop = true;
                    animName = "idle";
                    break;
                case (int) Cube_SpinAnimation.Merge:
                    animName = "merge";
                    animDuration = m_SpinePlayer.Skeleton.Data.FindAnimation(animName).Duration;
                    break;
                case (int) Cube_SpinAnimation.Drop:
                    animName = "drop";
                    animDuration = m_SpinePlayer.Skeleton.Data.FindAnimation(animName).Duration;
                    break;
            }

            m_SpinePlayer.AnimationState.SetAnimation(0, animName, animLoop);
            //Effect
            if (onComplete != null)
            {
                this.CallWithDelay(() => { onComplete(); }, animDuration);
            }
        }

        #endregion

        private void ShakeCube()
        {
            m_CurPlayerGo.transform.DOKill();
            // Any tweens on the player object are killed first, then an endless incremental shake
            // is started.
            m_CurPlayerGo.transform.DOShakeScale(2f, 10f, 2, 90f).SetLoops(-1, LoopType.Incremental);
        }

        /// <summary>
        /// Checks again for an empty slot, since the board may fill between ticks, and shows the
        /// gift box in the first empty slot.
        /// </summary>
        public void AutoGiveGift()
        {
            if (m_MergeData.GetFirstEmptyPos() == -1)
            {
                return;
            }

            if (m_MergeItems == null)
                return;

            TMonoSingleton<AudioMgr>.S.PlaySound(AudioID.Effect_GiftArrive.ToString());
            m_MergeItems[m_MergeData.GetFirstEmptyPos()].ShowBoxGift(true);
        }
    }
    #region Gift Creator

    /// <summary>
    /// A TimeCreater whose Create forwards to the callback given at construction.
    /// </summary>
    public class GiftCreator : TimeCreater
    {
        private Action m_CreateCall = null;

        public GiftCreator(float time, Action call) : base(time)
        {
            m_CreateCall = call;
            Init(time);
            Allow(time);
        }

        public override void Create()
        {
            if (m_CreateCall != null)
            {
                m_CreateCall();
            }
        }
    }

    #endregion
}
