/*
 * Passes this object's 2D trigger events to callbacks that can be assigned, each switched by its
 * own enter, stay or exit flag. Enter passes the other object's name, stay fires about once per
 * 0.25 s of contact, and exit fires once.
 */
using System;
using UnityEngine;

namespace Game
{
    public class BatteryBullet : MonoBehaviour
    {
        public float moveSpeed;
        public float spriteMove;

        public Action<string> OnTriggerEnterCallBack;
        public Action OnTriggerStayCallBack;
        public Action OnTriggerExitCallBack;

        public Rigidbody2D rigidbody2D;

        public bool enter = true;
        public bool stay = true;
        public bool exit = true;

        private float stayCount;

        private void Awake()
        {
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (enter && OnTriggerEnterCallBack != null)
            {
                OnTriggerEnterCallBack.Invoke(other.gameObject.name);
            }
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            if (stay && OnTriggerStayCallBack != null)
            {
                // stayCount builds up over frames and is not reset on exit. Taking off 0.25
                // instead of zeroing keeps the remainder: 0.3 fires once and leaves 0.05. On a
                // firing frame, deltaTime is not added.
                if (stayCount > 0.25f)
                {
                    Debug.Log("staying");
                    stayCount -= 0.25f;
                    OnTriggerStayCallBack.Invoke();
                    return;
                }

                stayCount += Time.deltaTime;
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (exit && OnTriggerExitCallBack != null)
            {
                Debug.Log("exit");
                OnTriggerExitCallBack.Invoke();
            }
        }
    }
}
