/*
 * Initializes the native store components from serialized references. It exposes static store
 * calls that forward to NativeStore.Instance once NativeStore.WasInit is true. Before that the
 * calls do nothing, and the price lookup falls back to the BUY text preset.
 */
using UnityEngine;
using System;

namespace RC.SDK {
	public class NativeSDK : BaseSDK {
		[SerializeField]
		private NativeStore nativeStore;
		[SerializeField]
		private NativeStoreIOS nativeStoreIOS;
		[SerializeField]
		private NativeStoreAndroidGPlay nativeStoreAndroidGPlay;

		#region Actions for subscribe

		/// <summary>
		/// Both start as empty delegates, so they can be invoked without a null check even when
		/// nothing has subscribed.
		/// </summary>
		public static Action ShopPriceWasLoaded = delegate{};
		public static Action StoreSendCallbackEvent = delegate{};

		#endregion

		#region Methods BaseSDK

		public override void Init () {
			if(!WasInit && (nativeStore != null) && (NativeStore.Instance == null)) {
				// The Google Play store is initialized before NativeStore, and only when its
				// reference is set and no instance exists yet.
				if((nativeStoreAndroidGPlay != null) && (NativeStoreAndroidGPlay.Instance == null)) {
					NativeStoreAndroidGPlay.InitStore (nativeStoreAndroidGPlay);
				}

				if (RC.UI.SplashDevMenu.isLogDebugInfo) {
					Debug.Log ("NativeSDK.Init : initStore init complete. start");
				}

				NativeStore.InitStore(nativeStore);

				if (RC.UI.SplashDevMenu.isLogDebugInfo) {
					Debug.Log ("NativeSDK.Init : initStore init complete. end");
				}

				WasInit = true;
			}
		}


		#endregion

		#region Managing content

		public static void LoadStoreContent() {
			if(NativeStore.WasInit) {
				NativeStore.Instance.LoadStoreContent();
			}
		}

		public static void ResoreContent() {
			if(NativeStore.WasInit) {
				NativeStore.Instance.ResoreContent();
			}
		}

		public static void MakeTransaction(string productID) {
			if(NativeStore.WasInit) {
				NativeStore.Instance.MakeTransaction (productID);
			}
		}

		#endregion

		public static string GetFormattedPriceByProductID(string productID) {
			if(NativeStore.WasInit) {
				return NativeStore.Instance.GetFormattedPriceByProductID (productID);
			}
			return TextPresets.Get(TextPresets.BUY);
		}
	}
}
