/*
 * Builds the pay-table panel from the controller's pay-table config and slides it in and out from
 * the left edge on show and hide events. Start creates one entry view per payout for two or more
 * symbols, then parks the panel a full width off-screen and the shadow 200 units left before
 * subscribing. Show and Hide kill running slide tweens before starting new ones, so rapid toggling
 * reverses from wherever the panel currently is.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using IxdeTo.PokerWorld.Slots.Configs;
using IxdeTo.PokerWorld.Slots.PayTables;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// Pay table view
    /// </summary>
    public class PayTable : MonoBehaviour
    {
        [SerializeField] private Entry m_EntryPrefab;
        [SerializeField] private Transform m_Holder;
        [SerializeField] private RectTransform m_Shadow;

        /// <summary>
        /// Distance the shadow sits left of its shown position while hidden.
        /// </summary>
        private float m_ShadowOffset = 200f;
        /// <summary>
        /// Used as the slide duration in seconds.
        /// </summary>
        private float m_MoveSpeed = .33f;
        private Ease m_EasingType = Ease.InOutExpo;
        private PayTableConfig m_Config;

        [SerializeField]
        private RectTransform m_Transform;

        private void Start()
        {
            m_Config = Controller.Instance.Config.GetPayTableConfig();

            CreatePayTableEntries();
            
            m_Shadow.anchoredPosition = new Vector2(- m_ShadowOffset, m_Shadow.anchoredPosition.y);
            m_Transform.anchoredPosition = new Vector2(- m_Transform.rect.width, m_Transform.anchoredPosition.y);
            
            Events.OnShowPayTable += Show;
            Events.OnHidePayTable += Hide;
        }
        
        private void OnDestroy()
        {
            Events.OnShowPayTable -= Show;
            Events.OnHidePayTable -= Hide;
        }

        /// <summary>
        /// Show this view
        /// </summary>
        public void Show()
        {
            KillTweens();
            
            float x = 0;
            // Half of the safe area's x value is added as an inset; with no inset, a 5:4 screen
            // within 0.01 shifts the panel 50 units left instead. For example, an x of 88 gives
            // cuts 44 and a target of 44.
            float cuts = SafeAreaManager.Instance.SafeArea.x / 2f;
            
            if (cuts > 0f)
                x += cuts;
            else if (GameManager.Instance.IsAspectRatio(5, 4, 0.01f))
                x -= 50;

            m_Transform.DOAnchorPosX(x, m_MoveSpeed).SetEase(m_EasingType);
            // The shadow follows after a delay of 0.33 / 1.5, about 0.22 s.
            m_Shadow.DOAnchorPosX(0f, m_MoveSpeed).SetEase(Ease.OutExpo).SetDelay(m_MoveSpeed / 1.5f);
            SoundManager.Instance.PlaySound("ButtonClick");
        }
        
        /// <summary>
        /// Hide this view
        /// </summary>
        public void Hide()
        {
            KillTweens();

            m_Transform.DOAnchorPosX(-m_Transform.rect.width, m_MoveSpeed).SetEase(m_EasingType);
            m_Shadow.DOAnchorPosX(-m_ShadowOffset, m_MoveSpeed).SetEase(m_EasingType);
            SoundManager.Instance.PlaySound("OpenMenu");
        }
        
        private void KillTweens()
        {
            m_Transform.DOKill();
            m_Shadow.DOKill();
        }

        /// <summary>
        /// Create all entry views
        /// </summary>
        private void CreatePayTableEntries()
        {
            List<EntryData> entryDatas = GetEntryDatas();

            for (int i = 0; i < entryDatas.Count; i++)
            {
                Entry entry = Instantiate(m_EntryPrefab, m_Holder);
                entry.SetData(entryDatas[i]);
            }
        }

        /// <summary>
        /// Collect all payout possibilities from the config and convert to a list, sorted by value
        /// </summary>
        private List<EntryData> GetEntryDatas()
        {
            List<EntryData> entryDatas = new List<EntryData>();

            for (int i = 0; i < m_Config.payTablesConfigs.Count; i++)
            {
                PayTableSymbolConfig configData = m_Config.payTablesConfigs[i];
                
                // Starting at index 1 skips the one-symbol payout; the payout at index j is listed
                // for j + 1 symbols, so payouts [0, 5, 20] for symbol 3 give entries for 2 and 3
                // symbols paying 5 and 20.
                for (int j = 1; j < configData.payouts.Count; j++)
                {
                    entryDatas.Add(new EntryData((j + 1), configData.symbol, configData.payouts[j]));
                }
            }

            // Highest symbol values come first, and within a symbol the largest payout first.
            return entryDatas.OrderByDescending(x => x.symbolValue).ThenByDescending(x => x.multiplyValue).ToList();
        }
    }
}
