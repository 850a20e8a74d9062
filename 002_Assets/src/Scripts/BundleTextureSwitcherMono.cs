/*
 * On Awake, registers itself as a scene holder, switches textures from the serialized data, then
 * unregisters once the switch reports completion.
 */
using UnityEngine;
using BriteVel;

namespace BriteVel
{
    public class BundleTextureSwitcherMono : MonoCached
    {
        [SerializeField] BundleTextureSwitcher.Data data;

        protected override void Awake()
        {
            base.Awake();
            Root.SceneManager.RegisterSceneHolder(this);
            BundleTextureSwitcher.SwitchTexture(data, delegate { Root.SceneManager.UnRegisterSceneHolder(this); });
        }
    }
}
