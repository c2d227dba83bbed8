/*
 * Lists the player's tasks with the diamond count. OnOpen finds the Text_Diamond label and
 * Grid_Content, then builds one ItemTask under that grid for each entry of NumericalManager's task
 * list. OnShow rewrites the diamond count from PlayerDataManager, so OnOpen must have run first.
 * OnClose destroys every item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    /// <summary>
    /// 任务界面
    /// </summary>
    public sealed class WndTask : Window<WndTask>
    {
        public override string PrefabName { get { return "UI/WndTask"; } }

        #region 游戏内接口
        public Text att_text_Diamond { get { return m_text_Diamond; } }
        public List<ItemTask> att_item_task_list { get { return m_item_task_list; } }

        protected override void OnOpen()
        {
            // 金币
            m_text_Diamond = GetText("Text_Diamond");

            m_task_grid = GetGrid("Grid_Content");
            List<PlayerTaskNumerical> taskList = Singleton<NumericalManager>.Instance.GetTaskList();
            for (int i = 0; i < taskList.Count; ++i)
            {
                // Names run Task-0, Task-1 and so on, and each item is also given its index, so
                // the order follows GetTaskList.
                ItemTask item = new ItemTask(this, m_task_grid.gameObject, "Task-" + i, i);
                item.init(taskList[i]);
                m_item_task_list.Add(item);
            }
        }

        protected override void OnClose()
        {
            for (int i = 0; i < m_item_task_list.Count; ++i)
            {
                m_item_task_list[i].Destroy();
            }
            // OnOpen only appends, so without this a reopened window would keep the destroyed
            // items in the list.
            m_item_task_list.Clear();
        }

        protected override void OnShow()
        {
            m_text_Diamond.text = PlayerDataManager.Instance.att_player_cur_diamond.ToString();
        }

        protected override void OnClicked(GameObject go)
        {
            switch (go.name)
            {
                case "Button_Close":
                    Hide();
                    Helper.PlayAudio("Close", 1);
                    break;
            }
        }
        #endregion

        List<ItemTask> m_item_task_list = new List<ItemTask>();
        Text m_text_Diamond;
        GridLayoutGroup m_task_grid;
    }
}
