/*
 * Drives one row of the task list: it finds its text, button and image children by name, then
 * shows a layout that matches the task's state. init fills the row from a PlayerTaskNumerical and
 * keeps that object for later description refreshes. unlock, finish, updateStep and getReward move
 * the row to a new state or redraw its step count. Clicks on the receive and skip buttons pass the
 * row's index to PlayerDataManager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    /// <summary>
    /// 任务条目
    /// </summary>
    public class ItemTask : WindowItem
    {
        /// <summary>
        /// Position of this task in the player's task list. It is the only key passed to
        /// PlayerDataManager when a button on the row is clicked.
        /// </summary>
        int m_index = 0;

        EnumTaskState m_item_state;
        Text m_text_id;                     //任务号
        Text m_text_des;                    //任务描述
        Text m_text_step;                   //任务步骤
        Text m_text_reward;                 //任务奖励
        Text m_text_skip;                   //任务跳过
        Text m_text_lock;                   //解锁提示
        Button m_button_receive;            //领取
        Button m_button_skip;               //跳过
        Image m_image_ok;                   //完成
        Image m_image_bg;                   //阴影
        RectTransform m_unlock_show_node;   //显示节点

        PlayerTaskNumerical m_ptn;

        public override string PrefabName
        {
            get { return "UI/ItemTask"; }
        }

        /// <summary>
        /// Each child is looked up by its object name, so these strings must match the names in the
        /// prefab's hierarchy.
        /// </summary>
        public ItemTask(WindowBase owner, GameObject parent, string rename, int index) : base(owner, parent, rename)
        {
            m_index = index;

            m_text_id = GetText("Text_Id");
            m_text_des = GetText("Text_Des");
            m_text_step = GetText("Text_Step");
            m_text_reward = GetText("Text_Reward");
            m_text_skip = GetText("Text_Skip");
            m_text_lock = GetText("Text_Lock");
            m_button_receive = GetButton("Button_Receive");
            m_button_skip = GetButton("Button_Skip");
            m_image_ok = GetImage("Image_Ok");
            m_image_bg = GetImage("Image_shadow");
            m_unlock_show_node = GetNode("Node_Anchor");
        }

        protected override void OnClicked(GameObject go)
        {
            // Dispatches on the clicked object's name. Any other clickable child falls through and
            // does nothing.
            switch (go.name)
            {
                case "Button_Receive":
                    {
                        Singleton<PlayerDataManager>.Instance.GetTaskReward(m_index);
                        Helper.PlayAudio("EatDiamond", 1);
                        break;
                    }
                case "Button_Skip":
                    {
                        Singleton<PlayerDataManager>.Instance.SkipTask(m_index);
                        Helper.PlayAudio("Close", 1);
                        break;
                    }
            }
        }

        /// <summary>
        /// 设置条目为相应状态
        /// </summary>
        /// <param name="state"></param>
        private void setItemTaskState(EnumTaskState state)
        {
            // Every state-dependent element is hidden first, so each case only has to turn on its
            // own pieces. The shadow image is not reset here, so each case sets it explicitly, and
            // a state with no case leaves it as it was.
            m_item_state = EnumTaskState.e_Task_Null;
            m_button_receive.gameObject.SetActive(false);
            m_button_skip.gameObject.SetActive(false);
            m_image_ok.gameObject.SetActive(false);
            m_text_lock.gameObject.SetActive(false);
            m_unlock_show_node.gameObject.SetActive(false);

            m_item_state = state;
            switch (m_item_state)
            {
                case EnumTaskState.e_Task_Lock:
                    {
                        m_image_bg.gameObject.SetActive(true);
                        m_text_lock.gameObject.SetActive(true);
                        break;
                    }
                // Unfinished tasks show the details node and a skip button. Finished tasks swap
                // the skip button for a receive button, and rewarded tasks show only the done
                // mark.
                case EnumTaskState.e_Task_UnFinished:
                    {
                        m_image_bg.gameObject.SetActive(false);
                        m_unlock_show_node.gameObject.SetActive(true);
                        m_button_skip.gameObject.SetActive(true);
                        break;
                    }
                case EnumTaskState.e_Task_Finished:
                    {
                        m_image_bg.gameObject.SetActive(false);
                        m_unlock_show_node.gameObject.SetActive(true);
                        m_button_receive.gameObject.SetActive(true);
                        break;
                    }
                case EnumTaskState.e_Task_Get:
                    {
                        m_image_bg.gameObject.SetActive(false);
                        m_unlock_show_node.gameObject.SetActive(true);
                        m_image_ok.gameObject.SetActive(true);
                        break;
                    }
            }
        }

        /// <summary>
        /// 初始化条目信息
        /// </summary>
        /// <param name="ptn"></param>
        public void init(PlayerTaskNumerical ptn)
        {
            m_ptn = ptn;
            setItemTaskState(ptn.att_state);

            // A locked row shows only its id. The description, step and reward texts are left
            // untouched because their node is hidden.
            if (m_item_state == EnumTaskState.e_Task_Lock)
            {
                m_text_id.text = ptn.att_id.ToString();
            }
            else
            {
                //设置任务信息
                m_text_id.text = ptn.att_id.ToString();
                // Any language value other than the exact string Lang_CN falls back to the English
                // description.
                if (Singleton<PlayerDataManager>.Instance.att_cur_language == "Lang_CN")
                {
                    m_text_des.text = ptn.att_describe;
                }
                else
                {
                    m_text_des.text = ptn.att_describe_en;
                }
                // The step text is current over total, so 3 of 5 steps reads 3/5.
                m_text_step.text = ptn.att_cur_step + "/" + ptn.att_step;
                m_text_reward.text = ptn.att_reward_diamond.ToString();
                m_text_skip.text = ptn.att_skip_diamond.ToString();
            }
        }

        /// <summary>
        /// 解锁任务
        /// </summary>
        public void unlock(PlayerTaskNumerical ptn)
        {
            // Only the layout and the detail texts change here. The id text, and the stored m_ptn
            // read by setTextDes, keep the values set by init.
            setItemTaskState(EnumTaskState.e_Task_UnFinished);
            //设置任务信息
            if (Singleton<PlayerDataManager>.Instance.att_cur_language == "Lang_CN")
            {
                m_text_des.text = ptn.att_describe;
            }
            else
            {
                m_text_des.text = ptn.att_describe_en;
            }

            m_text_step.text = ptn.att_cur_step + "/" + ptn.att_step;
            m_text_reward.text = ptn.att_reward_diamond.ToString();
            m_text_skip.text = ptn.att_skip_diamond.ToString();
        }

        /// <summary>
        /// 完成任务
        /// </summary>
        public void finish(PlayerTaskNumerical ptn)
        {
            // Only the step text is redrawn, so the description and reward texts set earlier stay
            // as they were.
            setItemTaskState(EnumTaskState.e_Task_Finished);
            m_text_step.text = ptn.att_cur_step + "/" + ptn.att_step;
        }

        /// <summary>
        /// 刷新步骤
        /// </summary>
        /// <param name="ptn"></param>
        public void updateStep(PlayerTaskNumerical ptn)
        {
            m_text_step.text = ptn.att_cur_step + "/" + ptn.att_step;
        }

        /// <summary>
        /// 获得奖励
        /// </summary>
        public void getReward()
        {
            // Only the layout changes, to show the done mark; no texts are updated.
            setItemTaskState(EnumTaskState.e_Task_Get);
        }

        /// <summary>
        /// Re-reads the current language and sets the description from the task stored by init, so
        /// init must have run first.
        /// </summary>
        public void setTextDes()
        {
            if (Singleton<PlayerDataManager>.Instance.att_cur_language == "Lang_CN")
            {
                m_text_des.text = m_ptn.att_describe;
            }
            else
            {
                m_text_des.text = m_ptn.att_describe_en;
            }

        }
    }
}
