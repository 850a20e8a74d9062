/*
 * On Awake, loads every asset in each configured Resources folder and instantiates one copy of
 * each, in array order.
 */
using UnityEngine;
using Settings;
using BriteVel;

namespace Common {
	public class ResourceInstancer : MonoCached {
		[SerializeField]
		private ResourcePath.ResourceFolder[] resourcesFolder;

        protected override void Awake() {
            base.Awake();
			Instantiate(resourcesFolder);
		}

		static public void Instantiate(ResourcePath.ResourceFolder[] resourcesFolderArray) {
			for(int i=0, loop=resourcesFolderArray.Length; i<loop; i++) {
				Instantiate(resourcesFolderArray[i]);
			}
		}
		
		static public void Instantiate(ResourcePath.ResourceFolder resourcesFolder) {
			// The folder enum resolves to a path through ResourcePath.Path. A folder holding no
			// assets produces no instances.
			Object[] assets = Resources.LoadAll(ResourcePath.Path(resourcesFolder));
			
			for(int i=0, loop=assets.Length; i<loop; i++) {
				Object.Instantiate(assets[i]);
			}
		}
	}
}
