/*
 * Queues on-screen toast messages drawn with IMGUI and shows one at a time. MakeToast puts a
 * ToastBehaviour on a new GameObject that survives scene loads and enqueues it. The head of the
 * static queue is the toast on screen. When its fade-in, hold and fade-out coroutine ends, it
 * raises ToastFinished, which dequeues it and shows the next toast before the object destroys
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MP.Utils {

    static public class Toast {
        public enum ToastAnchor : int {
            MiddleTop, MiddleBottom
        }

        public const float Long = 5f;
        public const float Short = 2f;

        /// <summary>
        /// Only the text-only overload reads this; the overload taking displayTime defaults to
        /// MiddleBottom on its own.
        /// </summary>
        public static ToastAnchor Anchor = ToastAnchor.MiddleBottom;

        static readonly Queue<ToastBehaviour> pendingToasts = new Queue<ToastBehaviour>();

        public static void MakeToast(string text, bool dontRepeatCurrent = true) {
            MakeToast(text, Short, Anchor, dontRepeatCurrent);
        }

        public static void MakeToast(string text, ToastAnchor anchor, bool dontRepeatCurrent = true) {
            MakeToast(text, Short, anchor, dontRepeatCurrent);
        }

        public static void MakeToast(string text, 
            float displayTime, 
            ToastAnchor anchor = ToastAnchor.MiddleBottom, 
            bool dontRepeatCurrent = true) {

            // Repeating the head toast's text restarts its hold timer. Only the head is compared,
            // so a duplicate of a waiting toast is queued again.
            if (dontRepeatCurrent && pendingToasts.Count > 0 && pendingToasts.Peek().text == text) {
                pendingToasts.Peek().timer = 0f;
                return;
            }

            GameObject toastGO = new GameObject();
            ToastBehaviour toast = toastGO.AddComponent<ToastBehaviour>();
            toast.Set(text, displayTime, anchor);
            toast.ToastFinished += ToastFinishedCallback;
            pendingToasts.Enqueue(toast);
            // A toast is shown only on reaching the head: here when the queue was empty, otherwise
            // from ToastFinishedCallback.
            if (pendingToasts.Count == 1) {
                pendingToasts.Peek().Show();
            }
        }

        private static void ToastFinishedCallback(ToastBehaviour toast) {
            toast.ToastFinished -= ToastFinishedCallback;
            // Dequeueing removes the finished toast because only the head is ever shown.
            pendingToasts.Dequeue();
            if (pendingToasts.Count > 0) {
                pendingToasts.Peek().Show();
            }
        }

        class ToastBehaviour : MonoBehaviour {

            public delegate void ToastCallback(ToastBehaviour toast);
            public event ToastCallback ToastFinished;

            public string text;
            public float duration;
            public float timer;
            bool active;

            ToastAnchor anchor;

            Color color = Color.white;
            int fontSize = 28;

            public void Set(string text, float duration, ToastAnchor anchor) {
                this.text = text;
                this.duration = duration;
                DontDestroyOnLoad(this);
                name = "Toast Message";
                active = false;
                this.anchor = anchor;

                // Scales the base size of 28 by the longer screen side over 1920, multiplying
                // integers first: at 1280x720, 28*1280 = 35840, divided by 1920 is 18.67,
                // truncated to 18. Repeated calls would compound.
                fontSize = (int)(fontSize * Mathf.Max(Screen.width, Screen.height) / 1920f);
            }

            public void Show() {
                active = true;
                StartCoroutine(ToastLifecycle());
            }

            /// <summary>
            /// Alpha rises at 3 per second, taking about a third of a second, then holds for
            /// duration seconds of scaled time, then falls at the same rate.
            /// </summary>
            IEnumerator ToastLifecycle() {
                color.a = 0f;
                while (color.a < 1f) {
                    color.a += Time.deltaTime * 3f;
                    color.a = Mathf.Clamp(color.a, 0f, 1f);
                    yield return null;
                }

                timer = 0f;
                while (timer < duration) {
                    timer += Time.deltaTime;
                    yield return null;
                }

                while (color.a > 0f) {
                    color.a -= Time.deltaTime * 3f;
                    color.a = Mathf.Clamp(color.a, 0f, 1f);
                    yield return null;
                }

                if(ToastFinished != null) {
                    ToastFinished(this);
                }

                Destroy(gameObject);
            }

            void OnGUI() {
                // Queued toasts stay invisible until Show is called.
                if (active == false) {
                    return;
                }

                GUIStyle style = GUI.skin.textArea;
                style.normal.textColor = Color.white;
                style.alignment = TextAnchor.MiddleCenter;
                style.fontSize = fontSize;

                var size = style.CalcSize(new GUIContent(text));
                float width = size.x;
                float height = size.y;

                float maxWidth = 0f;
                if(Screen.width > Screen.height) {
                    maxWidth = 0.5f * Screen.width;
                }
                else {
                    // phone
                    maxWidth = 0.7f * Screen.width;
                }

                // Approximates wrapping with equal lines: width 900 against maxWidth 400 gives 3
                // lines, a box 300 wide and three lines tall.
                if(width > maxWidth) {
                    int divs = Mathf.CeilToInt(width / maxWidth);
                    height *= divs;
                    width /= divs;
                }

                width += fontSize/4f;
                height += fontSize/4f;

                float x = Screen.width / 2f - width / 2;
                float y = 0; 
                // Bottom toasts sit one font size above the lower edge, and top toasts one font
                // size below the upper edge.
                if (anchor == ToastAnchor.MiddleBottom) {
                    y = Screen.height - height - fontSize;
                }
                else if(anchor == ToastAnchor.MiddleTop) {
                    y = fontSize;
                }

                Color oldColor = GUI.color;
                // GUI.color tints the label with the fading alpha and is restored afterwards, so
                // later IMGUI drawing is not tinted.
                GUI.color = color;
                GUI.Label(new Rect(x, y, width, height), text, style);
                GUI.color = oldColor;
            }
        }

    }
}
