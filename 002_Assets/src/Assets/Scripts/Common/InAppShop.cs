/*
 * Wraps Unibiller in-app purchases behind one static entry point, Buy. The static constructor
 * initialises Unibiller and subscribes the event handlers. Buy handshakes with the server, stores
 * a single pending callback, shows a processing screen and starts the store purchase. The
 * purchase-completed handler sends the receipt to the server for confirmation before reporting.
 * The cancel and failure handlers hide the screen and report false right away, and SendCallback
 * clears the stored callback.
 */
using UnityEngine;
using System;


namespace Common {
	static public class InAppShop	{		
		#region 타입 변수
		public enum Pack {
            /// <summary>
            /// Order matters: Buy casts pack to int to index AllPurchasableItems, so _01 selects
            /// item 0 and _12 selects item 2.
            /// </summary>
            _01, _06, _12, _30, _60, _85 
		}
		#endregion

		#region 멤버 변수
		/// <summary>
		/// Holds the pending purchase's callback, and non-null means a purchase is in progress.
		/// SendCallback clears it.
		/// </summary>
		static Action<bool> globalCallback; 
		static ProcessScreenOwner globalProcessScreenOwner = new ProcessScreenOwner();
		#endregion

		/// <summary>
		/// Runs once before the class is first used, so Unibiller is initialised and the handlers
		/// are subscribed before Buy checks Unibiller.Initialised.
		/// </summary>
		static InAppShop() {
            Unibiller.Initialise(null);
            Unibiller.onBillerReady += onUnibillerReady;
            Unibiller.onTransactionsRestored += onTransactionsRestored;
            Unibiller.onPurchaseCancelled += onCancelled;
            Unibiller.onPurchaseFailed += onFailed;
            Unibiller.onPurchaseCompleteEvent += onPurchased;
            Unibiller.onPurchaseDeferred += onDeferred;
		}
		
		static public void Buy(Pack pack, Action<bool> callback) {
			if(!Unibiller.Initialised) {
				if(callback != null)
					callback(false);
				return;
			}

			Connection.Net.RequestHandshake(delegate {
				// If a purchase is already pending, the pending callback receives false and is
				// cleared. The new callback is neither stored nor called.
				if(globalCallback != null) {
					SendCallback(false);
					return;
				}
				
				globalCallback = callback;
				OnProcessing(true);
                Unibiller.initiatePurchase(Unibiller.AllPurchasableItems[(int)pack], string.Empty);
			});
		}
		
		static public PurchasableItem[] AllItems() {
            return Unibiller.AllPurchasableItems;
		}

		static void onUnibillerReady(UnibillState state) {
			Debug.Log("onBillerReady:" + state);
		}
         
        static void onTransactionsRestored(bool success) {
			Debug.Log("Transactions restored.");
		}
         
        /// This will be called when a purchase completes.       
        static void onPurchased(PurchaseEvent e) {
			Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
			Debug.Log("Receipt: " + e.Receipt);
			Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));

			OnProcessing(false);

			string receipt = e.Receipt;
			int buyType = 2;

            UnityEngine.Debug.Log("receipt :" + receipt);
            
            // The store receipt goes to the server. A diamonds value of -1 in the reply counts as
            // failure, and any other value replaces the local diamond count and reports success.
            Connection.Net.Request(new EldeVio.Request.PurchaseConfirm(buyType, receipt, delegate(EldeVio.Request.PurchaseConfirm.Response data)
            {
                Debug.Log("PurchaseConfirem Callback.."+data.diamonds+" Msg :"+data.message);
                if (data.diamonds != -1)
                {
                    House.UserDataResources.UpdateResource(EldeVio.House.UserResourceType.Diamond,
                                                           data.diamonds);
                    SendCallback(true);
                }
                else
                    SendCallback(false);
            }));
		}
		
        static void onCancelled(PurchasableItem item) {
			Debug.Log("Purchase cancelled: " + item.Id);

			OnProcessing(false);
            SendCallback(false);
		}

		static void onDeferred(PurchasableItem item) {
			Debug.Log("Purchase deferred blud: " + item.Id);
		}
		
        static void onFailed(PurchasableItem item) {
			Debug.Log("Purchase failed: " + item.Id);

			OnProcessing(false);
            SendCallback(false);
		}
		
		#region 내부 동작
		static void OnProcessing(bool value) {			
			if(value) {
				MGUI.OnAsyncOperation.Show(globalProcessScreenOwner, MGUI.OnAsyncOperation.Type.Processing);	
			}
			else {
				MGUI.OnAsyncOperation.Hide(globalProcessScreenOwner);
			}
		}
		
		/// <summary>
		/// Clearing after the call lets the next Buy proceed instead of being treated as a
		/// concurrent purchase.
		/// </summary>
		static void SendCallback(bool result) {
			globalCallback(result);
			globalCallback = null;
		}
		
		/// <summary>
		/// Empty type whose single instance serves as the owner key passed to both Show and Hide.
		/// </summary>
		private class ProcessScreenOwner {}
		#endregion
	}
}
