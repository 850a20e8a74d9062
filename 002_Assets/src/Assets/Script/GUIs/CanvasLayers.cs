/*
 * Builds one full-screen RectTransform child under this object for each Layer value and keeps them
 * in a static map, so any object can be moved into a layer by enum value. AddToLayer calls made
 * before Awake has filled the map are queued and replayed at the end of Awake, so Start-time and
 * earlier requests are not lost. Children are created in Enum.GetValues order, which is ascending
 * by value, so Background is the first sibling and Popup the last; later siblings draw over
 * earlier ones. OnDestroy replaces both static collections, so a later instance starts empty.
 */
namespace MaisonGUI
{
	using UnityEngine;
	using System.Collections.Generic;

	using BriteVel;

	public class CanvasLayers : MonoCached
	{
		public enum Layer : int {
			Background = 100,
			MidMainMenu = 200,
			MainMenu = 300,
			Map = 400,
			WindowBackground = 500,
			Window = 600,
			WindowPanel = 700,
			Recources = 800,
			Popup = 900,
		}

		/// <summary>
		/// Static and shared by all instances; it stays empty until Awake runs, and AddToLayer uses
		/// that emptiness to decide whether to queue.
		/// </summary>
		private static Dictionary< Layer, RectTransform > layerDic = new Dictionary<Layer, RectTransform>();

		struct Data {

			public Data( Layer layer, MonoCached obj ) {
				this.layer = layer;
				this.obj = obj;
			}

			public Layer layer;
			public MonoCached obj;
		}

		protected override void Awake() {
			base.Awake();

			var layers = System.Enum.GetValues( typeof( Layer ) );

			for ( var idx = 0; idx < layers.Length; idx ++ ) {
				var layer = ( Layer ) layers.GetValue( idx );

				var go = new GameObject( layer.ToString() );

				var rect = go.AddComponent<RectTransform>();
				// Dictionary.Add throws on a repeated key, so only one CanvasLayers may fill the
				// map until OnDestroy resets it.
				layerDic.Add( layer, rect );

				// Passing false keeps the new rect's local values, so the anchors set below are
				// relative to this object.
				rect.SetParent( selfTransform, false );

				// Anchors at 0 and 1 with zero size and offset stretch the layer exactly over its
				// parent.
				rect.anchorMin = Vector2.zero;
				rect.anchorMax = Vector2.one;
				rect.sizeDelta = Vector2.zero;
				rect.anchoredPosition = Vector2.zero;
			}

			// Replays requests that arrived before the layers existed; the queue is cleared
			// afterwards so none is applied twice.
			for( int idx = 0, count = objectsToSetup.Count; idx < count; idx ++ ) {
				var data = objectsToSetup[idx];
				AddToLayer( data.layer, data.obj );
			}

			objectsToSetup.Clear();
		}

		private static List<Data> objectsToSetup = new List<Data>();

		public static void AddToLayer( Layer layer, MonoCached obj ) {
			// An empty map means Awake has not run yet, so the request is stored instead of
			// failing on a missing key.
			if ( layerDic.Count == 0 ) {
				objectsToSetup.Add( new Data(layer, obj) );
			}
			else {
				obj.transform.SetParent( layerDic[layer], false );
			}
		}

		public static void LayerActive( Layer layer, bool value ) {
			// Reads the map directly, so calling this before Awake has built the layers throws
			// KeyNotFoundException.
			layerDic[layer].gameObject.SetActive( value );
		}

		private void OnDestroy()
		{
			layerDic = new Dictionary<Layer, RectTransform> ();
			objectsToSetup = new List<Data> ();
		}
	}
}
