/*
 * Forwards Unity's trigger enter and exit callbacks on this GameObject to assignable delegates.
 * Each call passes the other collider and this object's transform, so one handler can serve
 * several objects. An unassigned delegate makes the event do nothing.
 */
using System;
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 把触发器事件转给非MonoBehaviour的对象，参数为(碰到的碰撞体, 自身transform)
    /// </summary>
    public class UPhysicsAction : MonoBehaviour
    {
        public Action<Collider, Transform> OnTriggerEnterAction;
        public Action<Collider, Transform> OnTriggerExitAction;

        void OnTriggerEnter(Collider other)
        {
            if (OnTriggerEnterAction != null)
            {
                OnTriggerEnterAction(other, transform);
            }
        }

        void OnTriggerExit(Collider other)
        {
            if (OnTriggerExitAction != null)
            {
                OnTriggerExitAction(other, transform);
            }
        }
    }
}
