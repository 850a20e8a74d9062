/*
 * Pairs each queued popup with a data item of type T. Enqueue stores the data and queues the popup
 * id. When the popup shows, the sealed Show takes the oldest item and passes it to the subclass's
 * Show(T). Static fields are per closed generic type, so each subclass has its own queue.
 */
using System.Collections.Generic;
using UnityEngine;
using BriteVel;

namespace MaisonGUI
{
    /// <summary>
    /// データ付きのポップアップ専用
    /// データを受け取れないポップアップは、Popupクラスを継承して直接作成して下さい
    /// </summary>
    /// <typeparam name="T">見せたいデータの型。データを見せないならPopup。</typeparam>
    public abstract class PopupGeneric<T> : Popup
    {
        /// <summary>
        /// First in, first out, with one item per queued show. Calls to Show must match calls to
        /// Enqueue, because Dequeue on an empty queue throws.
        /// </summary>
        private static Queue<T> dataQueue = new Queue<T>();

        protected sealed override void Show()
        {
            Show(dataQueue.Dequeue());
        }
        /// <summary>
        /// データをキューに積み、ポップアップの表示を予約する。
        /// </summary>
        protected static void Enqueue(PopupID id, T data)
        {
            // 1、データキューに積む
            dataQueue.Enqueue(data);

            // 2、でも、ポップアップが生成されてるわけじゃないから、このままでは
            // Show()が呼ばれない
            Popup.Enqueue(id);
        }

        /// <summary>
        /// ジェネリック型で、シングルトンが破棄されたときにデータキューを破棄したい。
        /// </summary>
        protected override void SingletonEvent(SceneSingeltonDic<Popup, PopupID>.SingleEvent singletonEvent)
        {
            base.SingletonEvent(singletonEvent);
            switch (singletonEvent)
            {
                case SceneSingeltonDic<Popup, PopupID>.SingleEvent.LastDestryed:
                    // Replacing the queue drops any data still pending once the last instance is
                    // destroyed.
                    dataQueue = new Queue<T>();
                    break;
            }
        }

        /// <summary>
        /// すべてのキューが完了した後表示
        /// </summary>
        protected abstract void Show(T data);
    }
}
