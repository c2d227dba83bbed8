/*
 * Keeps the player's saved progress: best score, diamond balances, lifetime counters, VIP and
 * no-ads flags, the task chain, the character shop, daily sign-in and settings. Most changes are
 * written straight to PlayerPrefs. Init reads everything back and fills the runtime state of the
 * task, shop and sign-in lists held by NumericalManager, so those lists must be built before Init
 * runs; Reset writes defaults back. After each game SettlementOneGame adds the round's
 * RoleAttribute into the totals and then checks the current task, which may move the chain forward
 * and zero the counter the next task measures. Diamond changes push the new balance into whichever
 * HUD, shop, VIP and task windows are open, and lockShop recomputes which shop items are buyable
 * from diamonds, score, ad views, VIP and the sign-in flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace JALMEDEX
{
    /// <summary>
    /// Reached elsewhere as Singleton&lt;PlayerDataManager&gt;.Instance; every method works on the
    /// single shared instance and the NumericalManager lists.
    /// </summary>
    public sealed class PlayerDataManager : Singleton<PlayerDataManager>
    {
        /// <summary>
        /// Language key for the settings code: setLanguage flips it between Lang_CN and Lang_EN,
        /// and resetSet empties it.
        /// </summary>
        private string m_cur_language = "Lang_CN";

        private int m_player_score = 0; //历史最高分数
        /// <summary>
        /// Besides settlements and sign-in rewards, this is zeroed when a type-9 task becomes
        /// current, so that task counts from zero.
        /// </summary>
        private int m_player_diamond = 0; //获取到历史钻石数量
        /// <summary>
        /// Spendable balance: buyShop and SkipTask take from it, while task rewards, sign-in and
        /// changeCurDiamond add to it.
        /// </summary>
        private int m_player_cur_diamond = 0; //当前钻石数量
        /// <summary>
        /// Zeroed when a type-1 task becomes current.
        /// </summary>
        private int m_player_curve_num = 0; //历史极限数量
        /// <summary>
        /// Zeroed when a type-4 task becomes current.
        /// </summary>
        private int m_player_perfact_num = 0; //历史完美数量
        /// <summary>
        /// Zeroed when a type-7 task becomes current.
        /// </summary>
        private int m_player_fever_num = 0; //历史fever数量
        /// <summary>
        /// Compared against att_price for type-4 shop items.
        /// </summary>
        private int m_player_ads_num = 0; //历史广告观看数量
        private bool m_player_is_vip = false; //是否是VIP用户
        private bool m_player_is_noads = false; //是否是去除广告用户
        /// <summary>
        /// Highest Global.AgainNum seen by setAgainNum; only Reset lowers it.
        /// </summary>
        private int m_player_again_num = 0;
        /// <summary>
        /// Largest value passed to setOneTime, stored as a float under ONETIME.
        /// </summary>
        private float m_player_one_time = 0;

        /// <summary>
        /// Position in NumericalManager's task list, not a task id; it only moves forward by one
        /// when the current task is finished or skipped.
        /// </summary>
        private int m_curtask_index = 0;//当前任务的索引数值
        /// <summary>
        /// Position in the shop list of the item in the e_Ss_Selected state.
        /// </summary>
        private int m_curshop_index = 0;//当前角色的索引数值
        /// <summary>
        /// 1-based day in the sign-in cycle, so the claimable entry is datas[index - 1]; 0 appears
        /// only after resetSign, and above 5 the cycle is over.
        /// </summary>
        private int m_cursign_index = 0;//当前签到的索引数值
        /// <summary>
        /// Set once the last sign-in entry is claimed; gates type-3 shop items.
        /// </summary>
        private bool m_first_five = false;//是否第一次前5天

        private bool m_voice_is_close = false;//是否关闭音乐
        private bool m_shock_is_close = false;//是否关闭震动

        public void Init()
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so on a first launch every counter
            // starts at zero and every flag false.
            m_player_score = PlayerPrefs.GetInt("PLAYER_SCORE");
            m_player_diamond = PlayerPrefs.GetInt("PLAYER_DIAMOND");
            m_player_cur_diamond = PlayerPrefs.GetInt("PLAYER_CUR_DIAMOND");
            m_player_curve_num = PlayerPrefs.GetInt("PLAYER_CURVENUM");
            m_player_perfact_num = PlayerPrefs.GetInt("PLAYER_PERFACTNUM");
            m_player_fever_num = PlayerPrefs.GetInt("PLAYER_FEVERNUM");
            m_player_ads_num = PlayerPrefs.GetInt("PLAYER_ADSNUM");
            // Flags are stored as 0/1 ints and converted with Convert.ToBoolean/ToInt32.
            m_player_is_vip = Convert.ToBoolean(PlayerPrefs.GetInt("PLAYER_ISVIP"));
            m_player_is_noads = Convert.ToBoolean(PlayerPrefs.GetInt("NOADS"));
            m_player_again_num = PlayerPrefs.GetInt("AGAIN");
            m_player_one_time = PlayerPrefs.GetFloat("ONETIME");

            // These loaders fill the shared task, shop and sign-in lists. loadSign sets
            // m_first_five at its very end.
            loadTask();
            loadShop();
            loadSign();
            loadSet();
        }

        public void Destroy()
        {
        }

        /// <summary>
        /// Zeroes each scalar in memory and in PlayerPrefs, then lets the task, shop, sign-in and
        /// settings helpers write their own defaults.
        /// </summary>
        public void Reset()
        {
            m_player_score = 0;
            PlayerPrefs.SetInt("PLAYER_SCORE", m_player_score);
            m_player_diamond = 0;
            PlayerPrefs.SetInt("PLAYER_DIAMOND", m_player_diamond);
            m_player_cur_diamond = 0;
            PlayerPrefs.SetInt("PLAYER_CUR_DIAMOND", m_player_cur_diamond);
            m_player_curve_num = 0;
            PlayerPrefs.SetInt("PLAYER_CURVENUM", m_player_curve_num);
            m_player_perfact_num = 0;
            PlayerPrefs.SetInt("PLAYER_PERFACTNUM", m_player_perfact_num);
            m_player_fever_num = 0;
            PlayerPrefs.SetInt("PLAYER_FEVERNUM", m_player_fever_num);
            m_player_ads_num = 0;
            PlayerPrefs.SetInt("PLAYER_ADSNUM", m_player_ads_num);
            m_player_is_vip = false;
            PlayerPrefs.SetInt("PLAYER_ISVIP", Convert.ToInt32(m_player_is_vip));
            m_player_is_noads = false;
            PlayerPrefs.SetInt("NOADS", Convert.ToInt32(m_player_is_noads));
            m_player_again_num = 0;
            PlayerPrefs.SetInt("AGAIN", m_player_again_num);
            m_player_one_time = 0;
            PlayerPrefs.SetFloat("ONETIME", m_player_one_time);

            resetTask();
            resetShop();
            resetSign();
            resetSet();
        }

        /// <summary>
        /// Writes the round's totals to PlayerPrefs without changing the in-memory counters; only
        /// the high score field is updated. No task is checked. Example: in memory 100 diamonds,
        /// round 15 → PLAYER_DIAMOND holds 115 while att_player_diamond still returns 100 until
        /// Init reloads.
        /// </summary>
        public void SettlementDeath(RoleAttribute val)
        {
            if (val.att_score > m_player_score)
            {
                m_player_score = val.att_score;
                PlayerPrefs.SetInt("PLAYER_SCORE", m_player_score);
            }

            // a is a scratch sum reused for each key.
            int a = m_player_diamond + val.att_diamond;
            PlayerPrefs.SetInt("PLAYER_DIAMOND", a);

            a = m_player_cur_diamond + val.att_diamond;
            PlayerPrefs.SetInt("PLAYER_CUR_DIAMOND", a);

            a = m_player_curve_num + val.att_curve_num;
            PlayerPrefs.SetInt("PLAYER_CURVENUM", a);

            a = m_player_perfact_num + val.att_perfact_num;
            PlayerPrefs.SetInt("PLAYER_PERFACTNUM", a);

            a = m_player_fever_num + val.att_fever_num;
            PlayerPrefs.SetInt("PLAYER_FEVERNUM", a);
        }

        /// <summary>
        /// Raises the high score only if beaten, then adds each counter in memory and saves it.
        /// Example: curve total 40, round 12 → 52 stored. Last, the current task is checked.
        /// </summary>
        public void SettlementOneGame(RoleAttribute val)
        {
            if (val.att_score > m_player_score)
            {
                m_player_score = val.att_score;
                PlayerPrefs.SetInt("PLAYER_SCORE", m_player_score);
            }

            m_player_diamond += val.att_diamond;
            PlayerPrefs.SetInt("PLAYER_DIAMOND", m_player_diamond);

            m_player_cur_diamond += val.att_diamond;
            PlayerPrefs.SetInt("PLAYER_CUR_DIAMOND", m_player_cur_diamond);

            m_player_curve_num += val.att_curve_num;
            PlayerPrefs.SetInt("PLAYER_CURVENUM", m_player_curve_num);

            m_player_perfact_num += val.att_perfact_num;
            PlayerPrefs.SetInt("PLAYER_PERFACTNUM", m_player_perfact_num);

            m_player_fever_num += val.att_fever_num;
            PlayerPrefs.SetInt("PLAYER_FEVERNUM", m_player_fever_num);

            // Must run after the totals are saved: cumulative task types re-read PLAYER_CURVENUM,
            // PLAYER_PERFACTNUM, PLAYER_FEVERNUM and PLAYER_DIAMOND from PlayerPrefs.
            finishTask(val);
        }

        public int att_player_score
        {
            get { return m_player_score; }
        }

        public int att_player_diamond
        {
            get { return m_player_diamond; }
        }

        public int att_player_cur_diamond
        {
            get { return m_player_cur_diamond; }
        }

        public int att_player_curve_num
        {
            get { return m_player_curve_num; }
        }

        public int att_player_perfact_num
        {
            get { return m_player_perfact_num; }
        }

        public int att_player_fever_num
        {
            get { return m_player_fever_num; }
        }

        public int att_player_ads_num
        {
            get { return m_player_ads_num; }
        }

        public bool att_player_is_vip
        {
            get { return m_player_is_vip; }
        }

        public bool att_player_is_noads
        {
            get { return m_player_is_noads; }
        }

        public int att_player_again_num
        {
            get { return m_player_again_num; }
        }
        public float att_player_one_time
        {
            get { return m_player_one_time; }
        }

        /// <summary>
        /// Adds num to the spendable balance (a negative num lowers it), saves it, and copies the
        /// new value into the diamond label of each of the four windows that currently exists.
        /// </summary>
        public void changeCurDiamond(int num)
        {
            m_player_cur_diamond += num;
            PlayerPrefs.SetInt("PLAYER_CUR_DIAMOND", m_player_cur_diamond);

            if (Window<WndHud>.Exist)
            {
                Window<WndHud>.Instance.att_text_Diamond.text = m_player_cur_diamond.ToString();
            }

            if (Window<WndShop>.Exist)
            {
                Window<WndShop>.Instance.att_text_Diamond.text = m_player_cur_diamond.ToString();
            }

            if (Window<WndVIP>.Exist)
            {
                Window<WndVIP>.Instance.att_text_Diamond.text = m_player_cur_diamond.ToString();
            }

            if (Window<WndTask>.Exist)
            {
                Window<WndTask>.Instance.att_text_Diamond.text = m_player_cur_diamond.ToString();
            }
        }

        /// <summary>
        /// Saves the VIP flag, then lockShop re-checks availability because type-5 shop items
        /// depend on it.
        /// </summary>
        public void setVip(bool b)
        {
            m_player_is_vip = b;
            PlayerPrefs.SetInt("PLAYER_ISVIP", Convert.ToInt32(m_player_is_vip));

            lockShop();
        }

        public void setNoAds(bool b)
        {
            m_player_is_noads = b;
            PlayerPrefs.SetInt("NOADS", Convert.ToInt32(m_player_is_noads));
        }

        public void addAdsNum()
        {
            m_player_ads_num += 1;
            PlayerPrefs.SetInt("PLAYER_ADSNUM", m_player_ads_num);
        }

        /// <summary>
        /// Keeps the larger of Global.AgainNum and the stored best. Example: stored 3, Global 5 → 5
        /// saved and returned; Global 2 → nothing written, 3 returned.
        /// </summary>
        public int setAgainNum()
        {
            if(Global.AgainNum > m_player_again_num)
            {
                m_player_again_num = Global.AgainNum;
                PlayerPrefs.SetInt("AGAIN", m_player_again_num);
            }

            return m_player_again_num;
        }

        /// <summary>
        /// Same rule for a float: best 42.5 and t 40 → 42.5 returned and nothing written.
        /// </summary>
        public float setOneTime(float t)
        {
            if(t > m_player_one_time)
            {
                m_player_one_time = t;
                PlayerPrefs.SetFloat("ONETIME", m_player_one_time);
            }

            return m_player_one_time;
        }

        public int att_curtask_index
        {
            get { return m_curtask_index; }
        }

        /// <summary>
        /// Each task's saved value is "State#step", e.g. "e_Task_UnFinished#7". A missing value
        /// means nothing has been saved yet: the first task opens at step 0 and the rest are
        /// locked.
        /// </summary>
        private void loadTask()
        {
            List<PlayerTaskNumerical> datas = Singleton<NumericalManager>.Instance.GetTaskList();
            for (var i = 0; i < datas.Count; ++i)
            {
                string value = PlayerPrefs.GetString("TASK_" + datas[i].att_id);
                if (string.IsNullOrEmpty(value))
                {
                    if (i == 0)
                    {
                        datas[i].att_state = EnumTaskState.e_Task_UnFinished;
                        datas[i].att_cur_step = 0;
                        // Default keys are built from list position (TASK_1, TASK_{i+1}) while the
                        // read uses att_id, so the two agree only when ids run 1, 2, 3… in list
                        // order.
                        PlayerPrefs.SetString("TASK_1", EnumTaskState.e_Task_UnFinished.ToString() + "#0");
                    }
                    else
                    {
                        datas[i].att_state = EnumTaskState.e_Task_Lock;
                        datas[i].att_cur_step = 0;
                        PlayerPrefs.SetString("TASK_" + (i + 1).ToString(), EnumTaskState.e_Task_Lock.ToString() + "#0");
                    }
                }
                else
                {
                    string[] strs = value.Split('#');
                    // Enum.Parse needs strs[0] to match an EnumTaskState member name; strs[1] is
                    // the saved step.
                    datas[i].att_state = (EnumTaskState)Enum.Parse(typeof(EnumTaskState), strs[0]);
                    datas[i].att_cur_step = Convert.ToInt32(strs[1]);
                }
            }

            // A missing TASKINDEX gives 0, the task opened above.
            m_curtask_index = PlayerPrefs.GetInt("TASKINDEX");
        }

        /// <summary>
        /// Writes the same defaults as a first load: task 0 unfinished at step 0, every other task
        /// locked, index back to 0.
        /// </summary>
        private void resetTask()
        {
            List<PlayerTaskNumerical> datas = Singleton<NumericalManager>.Instance.GetTaskList();
            for (var i = 0; i < datas.Count; ++i)
            {
                if (i == 0)
                {
                    datas[i].att_state = EnumTaskState.e_Task_UnFinished;
                    datas[i].att_cur_step = 0;
                    PlayerPrefs.SetString("TASK_1", EnumTaskState.e_Task_UnFinished.ToString() + "#0");
                }
                else
                {
                    datas[i].att_state = EnumTaskState.e_Task_Lock;
                    datas[i].att_cur_step = 0;
                    PlayerPrefs.SetString("TASK_" + (i + 1).ToString(), EnumTaskState.e_Task_Lock.ToString() + "#0");
                }
            }

            m_curtask_index = 0;
            PlayerPrefs.SetInt("TASKINDEX", m_curtask_index);
        }


        /// <summary>
        /// Saves progress for the current task. When num reaches att_step the task is marked
        /// finished, and the next task, if there is one, becomes current and unlocked. Otherwise
        /// only a higher step is saved. The b parameter is not read.
        /// </summary>
        private void _finishTask(PlayerTaskNumerical task, int num, bool b = true)
        {
            // Example: att_step 50, num 53 → saved as "e_Task_Finished#50"; the overshoot is
            // dropped.
            if (num >= task.att_step)
            {
                string value = "TASK_" + task.att_id;
                string pt = EnumTaskState.e_Task_Finished.ToString() + "#" + task.att_step;
                PlayerPrefs.SetString(value, pt);
                task.att_state = EnumTaskState.e_Task_Finished;
                task.att_cur_step = task.att_step;
                // The row at m_curtask_index is updated before the index moves on.
                Window<WndTask>.Instance.att_item_task_list[m_curtask_index].finish(task);

                List<PlayerTaskNumerical> datas = Singleton<NumericalManager>.Instance.GetTaskList();

                // On the last task the index stays put and nothing further unlocks.
                if ((m_curtask_index + 1) < datas.Count)
                {
                    ++m_curtask_index;
                    PlayerPrefs.SetInt("TASKINDEX", m_curtask_index);

                    PlayerTaskNumerical task1 = datas[m_curtask_index];
                    string value2 = "TASK_" + task1.att_id;
                    string pt2 = EnumTaskState.e_Task_UnFinished.ToString() + "#0";
                    PlayerPrefs.SetString(value2, pt2);
                    task1.att_state = EnumTaskState.e_Task_UnFinished;
                    task1.att_cur_step = 0;
                    Window<WndTask>.Instance.att_item_task_list[m_curtask_index].unlock(task1);

                    // The cumulative types start their counter at zero here, so the newly current
                    // task counts only what is earned from now on.
                    switch (task1.att_type)
                    {
                        case EnumTaskType.e_Task_Type_1:
                            m_player_curve_num = 0;
                            PlayerPrefs.SetInt("PLAYER_CURVENUM", m_player_curve_num);
                            break;

                        case EnumTaskType.e_Task_Type_4:
                            m_player_perfact_num = 0;
                            PlayerPrefs.SetInt("PLAYER_PERFACTNUM", m_player_perfact_num);
                            break;

                        case EnumTaskType.e_Task_Type_7:
                            m_player_fever_num = 0;
                            PlayerPrefs.SetInt("PLAYER_FEVERNUM", m_player_fever_num);
                            break;

                        case EnumTaskType.e_Task_Type_9:
                            m_player_diamond = 0;
                            PlayerPrefs.SetInt("PLAYER_DIAMOND", m_player_diamond);
                            break;
                    }
                }
            }
            else if (num > task.att_cur_step)
            {
                // Partial progress is saved only when it beats the stored step, so a weaker round
                // never lowers it; an equal num changes nothing.
                string value = "TASK_" + task.att_id;
                string pt = EnumTaskState.e_Task_UnFinished.ToString() + "#" + num;
                PlayerPrefs.SetString(value, pt);
                task.att_state = EnumTaskState.e_Task_UnFinished;
                task.att_cur_step = num;
                Window<WndTask>.Instance.att_item_task_list[m_curtask_index].updateStep(task);
            }
        }

        /// <summary>
        /// Picks the measure for the current task's type and hands it to _finishTask. Types 0, 2,
        /// 3, 5, 6 and 8 use this round's value; types 1, 4, 7 and 9 use the saved running total.
        /// </summary>
        private void finishTask(RoleAttribute val)
        {
            List<PlayerTaskNumerical> datas = Singleton<NumericalManager>.Instance.GetTaskList();
            PlayerTaskNumerical task = datas[m_curtask_index];

            // Tasks that are locked, finished but unclaimed, or already claimed are left alone.
            if(task.att_state != EnumTaskState.e_Task_UnFinished)
            {
                return;
            }
            
            switch (task.att_type)
            {
                case EnumTaskType.e_Task_Type_0:
                    _finishTask(task, val.att_curve_num);
                    break;

                case EnumTaskType.e_Task_Type_1:
                    // Reads the total SettlementOneGame has just saved, so this round is already
                    // included.
                    int curve = PlayerPrefs.GetInt("PLAYER_CURVENUM");
                    _finishTask(task, curve);
                    break;

                case EnumTaskType.e_Task_Type_2:
                    _finishTask(task, val.att_score);
                    break;

                case EnumTaskType.e_Task_Type_3:
                    _finishTask(task, val.att_perfact_num);
                    break;

                case EnumTaskType.e_Task_Type_4:
                    int perfact = PlayerPrefs.GetInt("PLAYER_PERFACTNUM");
                    _finishTask(task, perfact);
                    break;

                case EnumTaskType.e_Task_Type_5:
                    _finishTask(task, val.att_comb_num);
                    break;

                case EnumTaskType.e_Task_Type_6:
                    _finishTask(task, val.att_fever_num);
                    break;

                case EnumTaskType.e_Task_Type_7:
                    int fever = PlayerPrefs.GetInt("PLAYER_FEVERNUM");
                    _finishTask(task, fever);
                    break;

                case EnumTaskType.e_Task_Type_8:
                    _finishTask(task, val.att_diamond);
                    break;

                case EnumTaskType.e_Task_Type_9:
                    int diamond = PlayerPrefs.GetInt("PLAYER_DIAMOND");
                    _finishTask(task, diamond);
                    break;
            }
        }

        /// <summary>
        /// Marks task index as claimed, saves "e_Task_Get#step", adds att_reward_diamond to the
        /// spendable balance (not the lifetime total) and refreshes the open diamond labels.
        /// Indices beyond the current task are rejected.
        /// </summary>
        public void GetTaskReward(int index)
        {
            if(index > m_curtask_index)
            {
                return;
            }
            
            List<PlayerTaskNumerical> datas = Singleton<NumericalManager>.Instance.GetTaskList();
            PlayerTaskNumerical task = datas[index];
            task.att_state = EnumTaskState.e_Task_Get;
            // The key comes from index + 1, not att_id.
            string value = "TASK_" + (index + 1).ToString();
            string pt = EnumTaskState.e_Task_Get.ToString() + "#" + task.att_step;
            PlayerPrefs.SetString(value, pt);

            m_player_cur_diamond += task.att_reward_diamond;
            PlayerPrefs.SetInt("PLAYER_CUR_DIAMOND", m_player_cur_diamond);

            Window<WndTask>.Instance.att_item_task_list[index].getReward();

            if (Window<WndHud>.Exist)
            {
                Window<WndHud>.Instance.att_text_Diamond.text = m_player_cur_diamond.ToString();
            }

            if (Window<WndShop>.Exist)
            {
                Window<WndShop>.Instance.att_text_Diamond.text = m_player_cur_diamond.ToString();
            }

            if (Window<WndVIP>.Exist)
            {
                Window<WndVIP>.Instance.att_text_Diamond.text = m_player_cur_diamond.ToString();
            }

            if (Window<WndTask>.Exist)
            {
                Window<WndTask>.Instance.att_text_Diamond.text = m_player_cur_diamond.ToString();
            }

            //是否有可领取的任务
            if (Window<WndHud>.Exist && Window<WndHud>.Instance.att_image_tishi.gameObject.activeSelf)
            {
                // This refresh runs only when the HUD exists and its hint image is already active;
                // haveFinishTask then decides whether the hint stays on.
                int index1;
                if (Singleton<PlayerDataManager>.Instance.haveFinishTask(out index1))
                {
                    Window<WndHud>.Instance.att_image_tishi.gameObject.SetActive(true);
                }
                else
                {
                    Window<WndHud>.Instance.att_image_tishi.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Lets the player pay att_skip_diamond to finish the current task at full step. Only
        /// m_curtask_index is accepted.
        /// </summary>
        public void SkipTask(int index)
        {
            if(index != m_curtask_index)
            {
                return;
            }

            List<PlayerTaskNumerical> datas = Singleton<NumericalManager>.Instance.GetTaskList();
            PlayerTaskNumerical task = datas[index];

            // Too few diamonds: no task or balance change, and only the hint refresh below still
            // runs.
            if (m_player_cur_diamond >= task.att_skip_diamond)
            {
                string value = "TASK_" + task.att_id;
                string pt = EnumTaskState.e_Task_Finished.ToString() + "#" + task.att_step;
                PlayerPrefs.SetString(value, pt);
                task.att_state = EnumTaskState.e_Task_Finished;
                task.att_cur_step = task.att_step;
                Window<WndTask>.Instance.att_item_task_list[m_curtask_index].finish(task);

                m_player_cur_diamond -= task.att_skip_diamond;
                PlayerPrefs.SetInt("PLAYER_CUR_DIAMOND", m_player_cur_diamond);

                // Advances and unlocks like _finishTask, but the cumulative counters are not
                // zeroed here.
                if ((m_curtask_index + 1) < datas.Count)
                {
                    ++m_curtask_index;
                    PlayerPrefs.SetInt("TASKINDEX", m_curtask_index);

                    PlayerTaskNumerical task1 = datas[m_curtask_index];
                    string value2 = "TASK_" + task1.att_id;
                    string pt2 = EnumTaskState.e_Task_UnFinished.ToString() + "#0";
                    PlayerPrefs.SetString(value2, pt2);
                    task1.att_state = EnumTaskState.e_Task_UnFinished;
                    task1.att_cur_step = 0;
                    Window<WndTask>.Instance.att_item_task_list[m_curtask_index].unlock(task1);
                }

                if (Window<WndHud>.Exist)
                {
                    Window<WndHud>.Instance.att_text_Diamond.text = m_player_cur_diamond.ToString();
                }

                if (Window<WndShop>.Exist)
                {
                    Window<WndShop>.Instance.att_text_Diamond.text = m_player_cur_diamond.ToString();
                }

                if (Window<WndVIP>.Exist)
                {
                    Window<WndVIP>.Instance.att_text_Diamond.text = m_player_cur_diamond.ToString();
                }

                if (Window<WndTask>.Exist)
                {
                    Window<WndTask>.Instance.att_text_Diamond.text = m_player_cur_diamond.ToString();
                }
            }

            //是否有可领取的任务
            if (Window<WndHud>.Exist && !Window<WndHud>.Instance.att_image_tishi.gameObject.activeSelf)
            {
                // Here the refresh runs only while the hint is hidden, and it turns the hint on if
                // any task is in the Finished state.
                int index1;
                if (Singleton<PlayerDataManager>.Instance.haveFinishTask(out index1))
                {
                    Window<WndHud>.Instance.att_image_tishi.gameObject.SetActive(true);
                }
                else
                {
                    Window<WndHud>.Instance.att_image_tishi.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Returns the first list position in the e_Task_Finished state (finished, reward not yet
        /// claimed), or -1 with false when there is none.
        /// </summary>
        public bool haveFinishTask(out int index)
        {
            List<PlayerTaskNumerical> datas = Singleton<NumericalManager>.Instance.GetTaskList();
            for (int i = 0; i < datas.Count; ++i)
            {
                if(datas[i].att_state == EnumTaskState.e_Task_Finished)
                {
                    index = i;
                    return true;
                }
            }

            index = -1;
            return false;
        }

        public int att_curshop_index
        {
            get { return m_curshop_index; }
        }

        /// <summary>
        /// Each shop item is stored as just its state name. A missing value makes item 0 selected
        /// and the rest CanNotBuy, which matches a missing SHOPINDEX reading as 0.
        /// </summary>
        private void loadShop()
        {
            m_curshop_index = PlayerPrefs.GetInt("SHOPINDEX");

            List<ShopNumerical> datas = Singleton<NumericalManager>.Instance.GetShopList();
            for (var i = 0; i < datas.Count; ++i)
            {
                string value = PlayerPrefs.GetString("SHOP_" + datas[i].att_id);
                if (string.IsNullOrEmpty(value))
                {
                    if(i == 0)
                    {
                        // The first item's key is fixed as SHOP_1, while the other items use their
                        // att_id.
                        PlayerPrefs.SetString("SHOP_1", EnumShopState.e_Ss_Selected.ToString());
                        datas[i].att_state = EnumShopState.e_Ss_Selected;
                    }
                    else
                    {
                        PlayerPrefs.SetString("SHOP_" + datas[i].att_id, EnumShopState.e_Ss_CanNotBuy.ToString());
                        datas[i].att_state = EnumShopState.e_Ss_CanNotBuy;
                    }
                }
                else
                {
                    EnumShopState val = (EnumShopState)Enum.Parse(typeof(EnumShopState), value);
                    datas[i].att_state = val;
                }
            }
        }

        /// <summary>
        /// Restores first-launch shop state: item 0 equipped, every other item unavailable.
        /// </summary>
        private void resetShop()
        {
            m_curshop_index = 0;
            PlayerPrefs.SetInt("SHOPINDEX", m_curshop_index);

            List<ShopNumerical> datas = Singleton<NumericalManager>.Instance.GetShopList();
            for (var i = 0; i < datas.Count; ++i)
            {
                if (i == 0)
                {
                    PlayerPrefs.SetString("SHOP_1", EnumShopState.e_Ss_Selected.ToString());
                    datas[i].att_state = EnumShopState.e_Ss_Selected;
                }
                else
                {
                    PlayerPrefs.SetString("SHOP_" + datas[i].att_id, EnumShopState.e_Ss_CanNotBuy.ToString());
                    datas[i].att_state = EnumShopState.e_Ss_CanNotBuy;
                }
            }
        }

        /// <summary>
        /// Re-evaluates only items that are not yet owned (CanNotBuy or CanBuy), setting each by
        /// its type's condition and saving the result; owned items (NoSelected, Selected) are not
        /// changed.
        /// </summary>
        public void lockShop()
        {
            List<ShopNumerical> datas = Singleton<NumericalManager>.Instance.GetShopList();
            for(int i=0; i<datas.Count; ++i)
            {
                if(datas[i].att_state == EnumShopState.e_Ss_CanNotBuy || datas[i].att_state == EnumShopState.e_Ss_CanBuy)
                {
                    switch (datas[i].att_type)
                    {
                        case EnumShopType.e_St_Type_1:
                            // Example: price 500 with 480 diamonds → CanNotBuy; after a 20-diamond
                            // reward and another lockShop → CanBuy.
                            if(m_player_cur_diamond >= datas[i].att_price)
                            {
                                datas[i].att_state = EnumShopState.e_Ss_CanBuy;
                            }
                            else
                            {
                                datas[i].att_state = EnumShopState.e_Ss_CanNotBuy;
                            }
                            PlayerPrefs.SetString("SHOP_" + datas[i].att_id, datas[i].att_state.ToString());
                            break;

                        case EnumShopType.e_St_Type_2:
                            if (m_player_score >= datas[i].att_price)
                            {
                                datas[i].att_state = EnumShopState.e_Ss_CanBuy;
                            }
                            else
                            {
                                datas[i].att_state = EnumShopState.e_Ss_CanNotBuy;
                            }
                            PlayerPrefs.SetString("SHOP_" + datas[i].att_id, datas[i].att_state.ToString());
                            break;

                        case EnumShopType.e_St_Type_3:
                            if (m_first_five)
                            {
                                datas[i].att_state = EnumShopState.e_Ss_CanBuy;
                            }
                            else
                            {
                                datas[i].att_state = EnumShopState.e_Ss_CanNotBuy;
                            }
                            PlayerPrefs.SetString("SHOP_" + datas[i].att_id, datas[i].att_state.ToString());
                            break;

                        case EnumShopType.e_St_Type_4:
                            if (m_player_ads_num >= datas[i].att_price)
                            {
                                datas[i].att_state = EnumShopState.e_Ss_CanBuy;
                            }
                            else
                            {
                                datas[i].att_state = EnumShopState.e_Ss_CanNotBuy;
                            }
                            PlayerPrefs.SetString("SHOP_" + datas[i].att_id, datas[i].att_state.ToString());
                            break;

                        case EnumShopType.e_St_Type_5:
                            if (m_player_is_vip)
                            {
                                datas[i].att_state = EnumShopState.e_Ss_CanBuy;
                            }
                            else
                            {
                                datas[i].att_state = EnumShopState.e_Ss_CanNotBuy;
                            }
                            PlayerPrefs.SetString("SHOP_" + datas[i].att_id, datas[i].att_state.ToString());
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Turns a CanBuy item into an owned one (e_Ss_NoSelected). Each type's condition is
        /// checked again because the state was set by the last lockShop and the values may have
        /// changed since.
        /// </summary>
        public void buyShop(int index)
        {
            List<ShopNumerical> datas = Singleton<NumericalManager>.Instance.GetShopList();
            // Only the upper bound is checked.
            if(index >= datas.Count)
            {
                return;
            }

            if(datas[index].att_state == EnumShopState.e_Ss_CanBuy)
            {
                switch (datas[index].att_type)
                {
                    case EnumShopType.e_St_Type_1:
                        if (m_player_cur_diamond >= datas[index].att_price)
                        {
                            datas[index].att_state = EnumShopState.e_Ss_NoSelected;
                            PlayerPrefs.SetString("SHOP_" + datas[index].att_id, datas[index].att_state.ToString());

                            // Type 1 is the only type that costs diamonds; the other types unlock
                            // once their condition holds.
                            m_player_cur_diamond -= datas[index].att_price;
                            PlayerPrefs.SetInt("PLAYER_CUR_DIAMOND", m_player_cur_diamond);

                            if (Window<WndShop>.Exist)
                            {
                                Window<WndShop>.Instance.att_item_shop_list[index].setItemShopState(datas[index].att_state);
                            }

                            if (Window<WndHud>.Exist)
                            {
                                Window<WndHud>.Instance.att_text_Diamond.text = m_player_cur_diamond.ToString();
                            }

                            if (Window<WndShop>.Exist)
                            {
                                Window<WndShop>.Instance.att_text_Diamond.text = m_player_cur_diamond.ToString();
                            }

                            if (Window<WndVIP>.Exist)
                            {
                                Window<WndVIP>.Instance.att_text_Diamond.text = m_player_cur_diamond.ToString();
                            }

                            if (Window<WndTask>.Exist)
                            {
                                Window<WndTask>.Instance.att_text_Diamond.text = m_player_cur_diamond.ToString();
                            }
                        }
                        break;

                    case EnumShopType.e_St_Type_2:
                        if (m_player_score >= datas[index].att_price)
                        {
                            datas[index].att_state = EnumShopState.e_Ss_NoSelected;
                            PlayerPrefs.SetString("SHOP_" + datas[index].att_id, datas[index].att_state.ToString());

                            if (Window<WndShop>.Exist)
                            {
                                Window<WndShop>.Instance.att_item_shop_list[index].setItemShopState(datas[index].att_state);
                            }
                        }
                        break;

                    case EnumShopType.e_St_Type_3:
                        if (m_first_five)
                        {
                            datas[index].att_state = EnumShopState.e_Ss_NoSelected;
                            PlayerPrefs.SetString("SHOP_" + datas[index].att_id, datas[index].att_state.ToString());

                            if (Window<WndShop>.Exist)
                            {
                                Window<WndShop>.Instance.att_item_shop_list[index].setItemShopState(datas[index].att_state);
                            }
                        }
                        break;

                    case EnumShopType.e_St_Type_4:
                        if (m_player_ads_num >= datas[index].att_price)
                        {
                            datas[index].att_state = EnumShopState.e_Ss_NoSelected;
                            PlayerPrefs.SetString("SHOP_" + datas[index].att_id, datas[index].att_state.ToString());

                            if (Window<WndShop>.Exist)
                            {
                                Window<WndShop>.Instance.att_item_shop_list[index].setItemShopState(datas[index].att_state);
                            }
                        }
                        break;

                    case EnumShopType.e_St_Type_5:
                        if (m_player_is_vip)
                        {
                            datas[index].att_state = EnumShopState.e_Ss_NoSelected;
                            PlayerPrefs.SetString("SHOP_" + datas[index].att_id, datas[index].att_state.ToString());

                            if (Window<WndShop>.Exist)
                            {
                                Window<WndShop>.Instance.att_item_shop_list[index].setItemShopState(datas[index].att_state);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Equips an owned, unequipped item. Choosing the item that is already equipped does
        /// nothing, because its state is e_Ss_Selected.
        /// </summary>
        public void selectShop(int index)
        {
            List<ShopNumerical> datas = Singleton<NumericalManager>.Instance.GetShopList();
            if (index >= datas.Count)
            {
                return;
            }

            if(datas[index].att_state == EnumShopState.e_Ss_NoSelected)
            {
                // The current item is demoted first, so at most one item stays e_Ss_Selected.
                datas[m_curshop_index].att_state = EnumShopState.e_Ss_NoSelected;
                PlayerPrefs.SetString("SHOP_" + datas[m_curshop_index].att_id, datas[m_curshop_index].att_state.ToString());
                if (Window<WndShop>.Exist)
                {
                    Window<WndShop>.Instance.att_item_shop_list[m_curshop_index].setItemShopState(datas[m_curshop_index].att_state);
                }

                // The new index is saved in the field and in PlayerPrefs before
                // LevelManager.changeRole is called.
                m_curshop_index = index;
                PlayerPrefs.SetInt("SHOPINDEX", m_curshop_index);

                Singleton<LevelManager>.Instance.changeRole();

                datas[m_curshop_index].att_state = EnumShopState.e_Ss_Selected;
                PlayerPrefs.SetString("SHOP_" + datas[m_curshop_index].att_id, datas[m_curshop_index].att_state.ToString());
                if (Window<WndShop>.Exist)
                {
                    Window<WndShop>.Instance.att_item_shop_list[m_curshop_index].setItemShopState(datas[m_curshop_index].att_state);
                }
            }
        }

        public int att_cursign_index
        {
            get { return m_cursign_index; }
        }

        public bool att_first_five
        {
            get { return m_first_five; }
        }

        /// <summary>
        /// Restores sign-in states and decides whether today's entry can be claimed: at most one
        /// entry becomes e_Ess_Get, and only when the calendar day differs from the last launch.
        /// Global.OpenSignIn is set from the result.
        /// </summary>
        public void loadSign()
        {
            m_cursign_index = PlayerPrefs.GetInt("SIGNINDEX");
            List<SignNumerical> datas = Singleton<NumericalManager>.Instance.GetSignList();
            for (var i = 0; i < datas.Count; ++i)
            {
                string value = PlayerPrefs.GetString("SIGN_" + datas[i].att_id);
                if (string.IsNullOrEmpty(value))
                {
                    // A missing entry is saved as Lock, and its list entry keeps the state it
                    // already held.
                    PlayerPrefs.SetString("SIGN_" + datas[i].att_id, EnumSignState.e_Ess_Lock.ToString());
                }
                else
                {
                    EnumSignState val = (EnumSignState)Enum.Parse(typeof(EnumSignState), value);
                    datas[i].att_state = val;
                }
            }

            // LANDTIME holds the previous launch as DateTime.ToString and is read back with
            // Convert.ToDateTime, both in the current culture's format.
            string landtime = PlayerPrefs.GetString("LANDTIME");
            if (string.IsNullOrEmpty(landtime))
            {
                // First launch: day 1 is claimable at once.
                PlayerPrefs.SetString("LANDTIME", DateTime.Now.ToString());
                m_cursign_index = 1;
                PlayerPrefs.SetInt("SIGNINDEX", m_cursign_index);
                PlayerPrefs.SetString("SIGN_1", EnumSignState.e_Ess_Get.ToString());
                datas[0].att_state = EnumSignState.e_Ess_Get;
            }
            else
            {
                if (m_cursign_index > 5)
                {
                    // The cycle is over: all entries relock and day 1 is claimable again only if
                    // the day has changed.
                    for (var i = 0; i < datas.Count; ++i)
                    {
                        PlayerPrefs.SetString("SIGN_" + datas[i].att_id, EnumSignState.e_Ess_Lock.ToString());
                        datas[i].att_state = EnumSignState.e_Ess_Lock;
                    }

                    m_cursign_index = 1;
                    PlayerPrefs.SetInt("SIGNINDEX", m_cursign_index);

                    DateTime dt = Convert.ToDateTime(landtime);
                    DateTime dt1 = DateTime.Now;

                    // Only the calendar date is compared: 23:50 and then 00:10 the next day counts
                    // as a new day.
                    if(dt1.Year != dt.Year || dt1.Month != dt.Month || dt1.Day != dt.Day)
                    {
                        PlayerPrefs.SetString("SIGN_1", EnumSignState.e_Ess_Get.ToString());
                        datas[0].att_state = EnumSignState.e_Ess_Get;
                    }
                }
                else
                {
                    DateTime dt = Convert.ToDateTime(landtime);
                    DateTime dt1 = DateTime.Now;
                    // Example: SIGNINDEX 3 and last launch yesterday → SIGN_3 and datas[2] become
                    // e_Ess_Get.
                    if (dt1.Year != dt.Year || dt1.Month != dt.Month || dt1.Day != dt.Day)
                    {
                        PlayerPrefs.SetString("SIGN_" + m_cursign_index, EnumSignState.e_Ess_Get.ToString());
                        datas[m_cursign_index - 1].att_state = EnumSignState.e_Ess_Get;
                    }
                }

                // Rewritten on every launch, so the next comparison is against this launch, not
                // against the last claim.
                PlayerPrefs.SetString("LANDTIME", DateTime.Now.ToString());
            }

            if(m_cursign_index > 5)
            {
                Global.OpenSignIn = false;
            }
            else
            {
                // The entry for the current day decides whether the sign-in window should open.
                int index1 = m_cursign_index - 1;
                if(datas[index1].att_state == EnumSignState.e_Ess_Get)
                {
                    Global.OpenSignIn = true;
                }
                else
                {
                    Global.OpenSignIn = false;
                }
            }

            m_first_five = Convert.ToBoolean(PlayerPrefs.GetInt("FIRST_FIVE"));
        }

        /// <summary>
        /// Relocks every entry and sets the index to 0. The empty LANDTIME makes the next loadSign
        /// take the first-launch path.
        /// </summary>
        public void resetSign()
        {
            m_cursign_index = 0;
            PlayerPrefs.SetInt("SIGNINDEX", m_cursign_index);
            List<SignNumerical> datas = Singleton<NumericalManager>.Instance.GetSignList();
            for (var i = 0; i < datas.Count; ++i)
            {
                PlayerPrefs.SetString("SIGN_" + datas[i].att_id, EnumSignState.e_Ess_Lock.ToString());
                datas[i].att_state = EnumSignState.e_Ess_Lock;
            }
            PlayerPrefs.SetString("LANDTIME", "");
            m_first_five = false;
            PlayerPrefs.SetInt("FIRST_FIVE", Convert.ToInt32(m_first_five));
        }

        /// <summary>
        /// Claims a sign-in entry in the e_Ess_Get state: it is marked e_Ess_Geted, its reward is
        /// added to both the spendable and lifetime diamonds, and the day index advances. Any other
        /// state is ignored.
        /// </summary>
        public void getSign(int index)
        {
            List<SignNumerical> datas = Singleton<NumericalManager>.Instance.GetSignList();
            if (datas[index].att_state == EnumSignState.e_Ess_Get)
            {
                datas[index].att_state = EnumSignState.e_Ess_Geted;
                PlayerPrefs.SetString("SIGN_" + datas[index].att_id, EnumSignState.e_Ess_Geted.ToString());

                // VIP players get double: att_reward1 10 → 20.
                int val = Singleton<PlayerDataManager>.Instance.att_player_is_vip ? (2 * datas[index].att_reward1) : datas[index].att_reward1;
                // changeCurDiamond saves the balance and refreshes open labels; the lifetime total
                // is added separately just below.
                changeCurDiamond(val);
                m_player_diamond += val;
                PlayerPrefs.SetInt("PLAYER_DIAMOND", m_player_diamond);

                // Claiming the last entry for the first time sets m_first_five, and lockShop then
                // lets type-3 items become buyable.
                if(!m_first_five && index == datas.Count - 1)
                {
                    m_first_five = true;
                    PlayerPrefs.SetInt("FIRST_FIVE", Convert.ToInt32(m_first_five));
                    lockShop();
                }

                // The next entry becomes claimable only on a later loadSign that falls on a new
                // calendar day.
                m_cursign_index += 1;
                PlayerPrefs.SetInt("SIGNINDEX", m_cursign_index);
            }
        }

        public string att_cur_language
        {
            get { return m_cur_language; }
        }

        public bool att_voice_is_close
        {
            get { return m_voice_is_close; }
        }

        public bool att_shock_is_close
        {
            get { return m_shock_is_close; }
        }

        /// <summary>
        /// When no language is saved, only a Chinese system language sets Lang_CN. Otherwise the
        /// field keeps what it holds: its initializer, or the empty string left by resetSet. One
        /// saved VOICE flag mutes both music and effects.
        /// </summary>
        public void loadSet()
        {
            string language = PlayerPrefs.GetString("LANGUAGE");
            if (string.IsNullOrEmpty(language))
            {
                if(Application.systemLanguage == SystemLanguage.Chinese)
                {
                    m_cur_language = "Lang_CN";
                }
            }
            else
            {
                m_cur_language = language;
            }

            m_voice_is_close = Convert.ToBoolean(PlayerPrefs.GetInt("VOICE"));
            Singleton<AudioManager>.Instance.MuteOfMusic = m_voice_is_close;
            Singleton<AudioManager>.Instance.MuteOfAudioEffect = m_voice_is_close;
            m_shock_is_close = Convert.ToBoolean(PlayerPrefs.GetInt("SHOCK"));
        }

        public void resetSet()
        {
            m_cur_language = "";
            PlayerPrefs.SetString("LANGUAGE", m_cur_language);
            m_voice_is_close = false;
            PlayerPrefs.SetInt("VOICE", Convert.ToInt32(m_voice_is_close));
            m_shock_is_close = false;
            PlayerPrefs.SetInt("SHOCK", Convert.ToInt32(m_shock_is_close));
        }

        /// <summary>
        /// Any value other than Lang_CN, including the empty string, becomes Lang_CN.
        /// MSG_ChangeLang is posted through MsgManager in both branches.
        /// </summary>
        public void setLanguage()
        {
            if(m_cur_language == "Lang_CN")
            {
                m_cur_language = "Lang_EN";
                PlayerPrefs.SetString("LANGUAGE", m_cur_language);
                Message msg = new Message("MSG_ChangeLang");
                Singleton<MsgManager>.Instance.PostMessage(msg);
            }
            else
            {
                m_cur_language = "Lang_CN";
                PlayerPrefs.SetString("LANGUAGE", m_cur_language);
                Message msg = new Message("MSG_ChangeLang");
                Singleton<MsgManager>.Instance.PostMessage(msg);
            }
        }

        /// <summary>
        /// Toggles the shared mute flag and applies it to music and sound effects together.
        /// </summary>
        public void setVoice()
        {
            m_voice_is_close = !m_voice_is_close;
            PlayerPrefs.SetInt("VOICE", Convert.ToInt32(m_voice_is_close));
            Singleton<AudioManager>.Instance.MuteOfMusic = m_voice_is_close;
            Singleton<AudioManager>.Instance.MuteOfAudioEffect = m_voice_is_close;
        }

        public void setShock()
        {
            m_shock_is_close = !m_shock_is_close;
            PlayerPrefs.SetInt("SHOCK", Convert.ToInt32(m_shock_is_close));
        }

        public void Shock()
        {
            // Vibration is skipped while the shock setting is closed.
            if (!m_shock_is_close)
            {
                GameManager.Instance.Vibrate(1);
            }
        }

        public int att_can_ads
        {
            // Returns 0 for VIP or no-ads players and 1 for everyone else.
            get
            {
                if (m_player_is_vip || m_player_is_noads)
                {
                    return 0;
                }
                
                return 1;
            }
        }
    }
}
