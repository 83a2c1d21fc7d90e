/*
 * Runs as a single scene object that registers the Parse object subclasses in Awake and relays
 * events to the rest of the scene. broadcast may be called from any thread; it only queues the
 * event, and Update later delivers each queued event on the main thread by BroadcastMessage to
 * every root GameObject. init creates the hosting GameObject, the constructor publishes the
 * instance, and Start queues onServerInit as the first event. It also stores the shop, cash and
 * in-game item lists, each replaced whole under a shared lock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;

namespace Server
{
    public sealed class System : MonoBehaviour
    {
        /// <summary>
        /// Holds an event and its arguments from broadcast until Update delivers them.
        /// </summary>
        class EventData
        {
            public Event evt;
            public object[] datas;
            public EventData(Event _evt, params object[] _datas)
            {
                evt = _evt;
                datas = _datas;
            }
        }

        /// <summary>
        /// Set by the constructor; volatile so reads from other threads see the latest instance.
        /// </summary>
        static volatile System msInstance = null;

        /// <summary>
        /// Guards the three item-list fields below.
        /// </summary>
        object mLockData = new object();
        List<DataShopItem> mDataShopItems = new List<DataShopItem>();//인앱결제 상품 정보
        List<DataCashItem> mDataCashItems = new List<DataCashItem>();//캐쉬 정보
        List<DataFuncItem> mDataFuncItems = new List<DataFuncItem>();//인게임 결제 상품 정보
        /// <summary>
        /// Filled by broadcast and drained by Update; the queue itself is the lock object.
        /// </summary>
        Queue<EventData> mEvents = new Queue<EventData>();

        //####################################################################
        //">> SystemServer
        //####################################################################
        public System()
        {
            // The constructor runs during AddComponent, so inst is usable as soon as init returns.
            msInstance = this;
        }

        public static void init()
        {
            // Once an instance exists, further calls do nothing.
            if (msInstance != null) return;
            GameObject go = new GameObject();
            go.AddComponent<System>();
        }

        void Start()
        {
            onFacebookInit();
        }

        void Awake()
        {
            // Registering each subclass lets the Parse SDK hand back these typed objects for their
            // classes.
            Parse.ParseObject.RegisterSubclass<User>();

            Parse.ParseObject.RegisterSubclass<Player>();
            Parse.ParseObject.RegisterSubclass<Friend>();
            Parse.ParseObject.RegisterSubclass<Character>();
            Parse.ParseObject.RegisterSubclass<Score>();
            Parse.ParseObject.RegisterSubclass<Mail>();
            Parse.ParseObject.RegisterSubclass<Reward>();
            Parse.ParseObject.RegisterSubclass<Achieve>();
            Parse.ParseObject.RegisterSubclass<Purchase>();

            Parse.ParseObject.RegisterSubclass<DataItem>();
            Parse.ParseObject.RegisterSubclass<DataRewardItem>();
            Parse.ParseObject.RegisterSubclass<DataShopItem>();
            Parse.ParseObject.RegisterSubclass<DataFuncItem>();
            Parse.ParseObject.RegisterSubclass<DataCashItem>();

            Parse.ParseObject.RegisterSubclass<LogConnect>();
            Parse.ParseObject.RegisterSubclass<LogPlay>();
            Parse.ParseObject.RegisterSubclass<LogItem>();
            Parse.ParseObject.RegisterSubclass<LogGameMoney>();
            Parse.ParseObject.RegisterSubclass<Notice>();
            Parse.ParseObject.RegisterSubclass<Difficulty>();
        }

        void Update()
        {
            // The lock is held for the whole drain, so broadcasts from other threads wait until
            // delivery ends; a handler that broadcasts on the main thread re-enters the lock and
            // its event is delivered in this same pass because the loop re-checks Count.
            lock (mEvents)
            {
                while (mEvents.Count > 0)
                {
                    EventData data = mEvents.Dequeue();
                    try
                    {
                        GameObject[] gos = (GameObject[])FindObjectsOfType(typeof(GameObject));
                        foreach (GameObject go in gos)
                        {
                            // Only root objects are messaged because BroadcastMessage already
                            // reaches all of their children, so each object gets the message once.
                            if (go.transform.parent == null)
                            {
                                // A single argument is passed unwrapped: broadcast(evt, 5) calls
                                // the receiver with the int 5, while broadcast(evt, a, b) or no
                                // arguments pass the whole object array.
                                if (data.datas.Length == 1)
                                {
                                    go.BroadcastMessage(data.evt.ToString(), data.datas[0], SendMessageOptions.DontRequireReceiver);
                                }
                                else
                                {
                                    go.BroadcastMessage(data.evt.ToString(), data.datas, SendMessageOptions.DontRequireReceiver);
                                }
                            }
                        }
                    }
                    catch (global::System.Exception e)
                    {
                        // A failing event is logged and skipped for the remaining roots, and the
                        // loop carries on with the next event.
                        Debug.LogException(e);
                    }
                }
            }
        }

        void onFacebookInit()
        {
            broadcast(Event.onServerInit);
        }

        // 로그인 여부
        public bool isLoginned()
        {
            return ParseUser.CurrentUser != null;
        }

        public bool isRequiredConnect()
        {
            return false;
        }

        public User currentUser
        {
            // The cast relies on User being registered as a subclass in Awake.
            get { return (User)ParseUser.CurrentUser; }
        }

        public void broadcast(Event evt, params object[] datas)
        {
            lock (mEvents)
            {
                // With no extra arguments, datas is an empty array.
                mEvents.Enqueue(new EventData(evt, datas));
            }
        }

        public void onLoginComplete()
        {
            Request.link();
        }

        public void updateData(IEnumerable<DataShopItem> items)
        {
            lock (mLockData)
            {
                // Copies the items into a new list and swaps the reference, so a caller already
                // holding the old list keeps it unchanged.
                this.mDataShopItems = new List<DataShopItem>(items);
            }
        }

        //인게임 결제 아이템 정보 업데이트.
        public void updateData(IEnumerable<DataFuncItem> items)
        {
            lock (mLockData)
            {
                this.mDataFuncItems = new List<DataFuncItem>(items);
            }
        }

        public void updateData(IEnumerable<DataCashItem> items)
        {
            lock (mLockData)
            {
                this.mDataCashItems = new List<DataCashItem>(items);
            }
        }

        public List<DataShopItem> shopItems
        {
            get
            {
                lock (mLockData)
                {
                    // The lock covers only reading the field; callers get the stored list itself,
                    // not a copy.
                    return mDataShopItems;
                }
            }
        }

        public List<DataFuncItem> funcItems
        {
            get
            {
                lock (mLockData)
                {
                    return mDataFuncItems;
                }
            }
        }
        public List<DataCashItem> cashItems
        {
            get
            {
                lock (mLockData)
                {
                    return mDataCashItems;
                }
            }
        }


        public static System inst
        {
            get
            {
                return msInstance;
            }
        }

    }
}
