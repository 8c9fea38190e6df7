/*
 * Drives a skill-charge HUD built from a fixed child hierarchy. The constructor looks up the three
 * charge bars and the break-condition widgets by path and hides the root. Show picks the bar that
 * matches the number of charge stages and sets its fill on every call. It sets up the
 * break-condition panel only on the first call after construction or after Hide.
 * OnChargeSkillBreakConditionChange then updates the remaining count and the progress fill for the
 * two handled break types.
 */
using UnityEngine;
using UEGUI;
using BattleLogic;
using GameData;
using TMPro;
using JalreRia;

namespace BattleVisual
{
    public class SkillChargeHud
    {
        public SkillChargeHud(Transform tf, LSEntity parent, LSGame game)
        {
            // Unity's bool test fails for a null or destroyed transform; the constructor then
            // returns with all fields null.
            if (!tf)
                return;

            m_game = game;

            m_transform = tf;
            m_parent = parent;

            // The HUD starts hidden until Show is called.
            m_transform.gameObject.SetActive(false);

            m_transform.localEulerAngles = Vector3.zero;
            m_transform.localScale = Vector3.one;

            // Each path must exist under tf, because Find returns null and the .gameObject access
            // then throws.
            chargeBar1 = m_transform.Find("xuli/xuqi_1").gameObject;
            chargeBar2 = m_transform.Find("xuli/xuqi_2").gameObject;
            chargeBar3 = m_transform.Find("xuli/xuqi_3").gameObject;

            chargeBar1Sprite = chargeBar1.transform.Find("jindu").GetComponent<UEImage>();
            chargeBar2Sprite = chargeBar2.transform.Find("jindu").GetComponent<UEImage>();
            chargeBar3Sprite = chargeBar3.transform.Find("jindu").GetComponent<UEImage>();

            breakConditionObj = m_transform.Find("podun").gameObject;
            // These paths are relative to breakConditionObj, so the hierarchy nests a podun node
            // under another podun.
            breakContitionBar = breakConditionObj.transform.Find("podun/jindu").GetComponent<UEImage>();
            beAttackTimesConditionObj = breakConditionObj.transform.Find("podun/jian").gameObject;
            beAttackTimesLabel = breakConditionObj.transform.Find("podun/cishu").GetComponent<TextMeshProUGUI>();
            beAttackHpConditionObj = breakConditionObj.transform.Find("podun/xue").gameObject;
            _isShow = false;
        }

        private LSEntity m_parent;
        private LSGame m_game;
        public Transform m_transform;
        public Vector3 hudPosition;

        private GameObject chargeBar1;

        private UEImage chargeBar1Sprite;

        private GameObject chargeBar2;

        private UEImage chargeBar2Sprite;

        private GameObject chargeBar3;

        private UEImage chargeBar3Sprite;

        private GameObject breakConditionObj;

        private UEImage breakContitionBar;

        private GameObject beAttackTimesConditionObj;

        private TextMeshProUGUI beAttackTimesLabel;

        private GameObject beAttackHpConditionObj;

        /// <summary>
        /// Set by Show; until then it stays null, and OnChargeSkillBreakConditionChange returns
        /// without doing anything.
        /// </summary>
        private SkillChargeData skillChargeData;

        private bool _isShow;
        public bool isShow { get { return _isShow; } }

        public void Show(SkillChargeData _skillChargeData, float value)
        {
            skillChargeData = _skillChargeData;
            m_transform.gameObject.Visible(true);

            // For stage counts other than 1 to 3, no bar changes, but the root is still made
            // visible.
            if (skillChargeData.SkillChargeStageDataList.Count == 1)
            {
                chargeBar1.Visible(true);
                chargeBar2.Visible(false);
                chargeBar3.Visible(false);

                chargeBar1Sprite.image.fillAmount = value;
            }
            else if (skillChargeData.SkillChargeStageDataList.Count == 2)
            {
                chargeBar1.Visible(false);
                chargeBar2.Visible(true);
                chargeBar3.Visible(false);

                chargeBar2Sprite.image.fillAmount = value;
            }
            else if(skillChargeData.SkillChargeStageDataList.Count == 3)
            {
                chargeBar1.Visible(false);
                chargeBar2.Visible(false);
                chargeBar3.Visible(true);

                chargeBar3Sprite.image.fillAmount = value;
            }


            // Only the first Show after construction or Hide sets up the break panel; later calls
            // just refresh the fill.
            if (_isShow)
                return;

            _isShow = true;



            // Both handled types reset the bar to empty and show breakParam as the starting count;
            // they differ only in which icon (jian or xue) is visible.
            if (skillChargeData.skillChargeBreakCondition.ESkillChargeBreakType == SkillChargeBreakType.ESkillChargeBreak_Attack)
            {
                breakConditionObj.Visible(true);
                breakContitionBar.image.fillAmount = 0f;
                beAttackTimesLabel.Visible(true);
                beAttackTimesLabel.text = (skillChargeData.skillChargeBreakCondition.breakParam).ToString();
                beAttackTimesConditionObj.Visible(true);
                beAttackHpConditionObj.Visible(false);
            }
            else if (skillChargeData.skillChargeBreakCondition.ESkillChargeBreakType == SkillChargeBreakType.ESkillChargeBreak_BeAttacked_Hp)
            {
                breakConditionObj.Visible(true);
                breakContitionBar.image.fillAmount = 0f;
                beAttackTimesLabel.Visible(true);
                beAttackTimesLabel.text = (skillChargeData.skillChargeBreakCondition.breakParam).ToString();
                beAttackTimesConditionObj.Visible(false);
                beAttackHpConditionObj.Visible(true);
            }
            else
            {
                // Any other break type hides the whole break panel.
                breakConditionObj.Visible(false);
            }

        }

        public void OnChargeSkillBreakConditionChange(int conditionParam)
        {
            if (skillChargeData == null || skillChargeData.skillChargeBreakCondition == null)
                return;

            if(skillChargeData.skillChargeBreakCondition.ESkillChargeBreakType == SkillChargeBreakType.ESkillChargeBreak_Attack)
            {
                // For example, with breakParam 5 and conditionParam 2, the label shows 3 and the
                // fill is 0.4.
                beAttackTimesLabel.text = (skillChargeData.skillChargeBreakCondition.breakParam - conditionParam).ToString();
                breakContitionBar.image.fillAmount = (float)conditionParam / (float)skillChargeData.skillChargeBreakCondition.breakParam;
            }
            else if (skillChargeData.skillChargeBreakCondition.ESkillChargeBreakType == SkillChargeBreakType.ESkillChargeBreak_BeAttacked_Hp)
            {
                // The HP type uses the same countdown and ratio as the attack type.
                beAttackTimesLabel.text = (skillChargeData.skillChargeBreakCondition.breakParam - conditionParam).ToString();
                breakContitionBar.image.fillAmount = (float)conditionParam / (float)skillChargeData.skillChargeBreakCondition.breakParam;
            }

        }

        /// <summary>
        /// Clearing _isShow makes the next Show set up the break panel again.
        /// </summary>
        public void Hide()
        {
            m_transform.gameObject.Visible(false);
            _isShow = false;
        }

        public void Update()
        {
            
        }
    }
}
