// The battle scenes of the scene table ("Battle" and the quest and endless scenes loaded over it): the objects placed in
// them, with the serialized values their code reads (art is blank: blank sprites, renderers and animation clips).
using System.Reflection;
using Battle;
using Battle.Effect;
using Battle.GUI;
using MaisonGUI;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        static void RegisterBattle()
        {
            PlayerLoop.Scenes["Battle"] = Battle;
            PlayerLoop.Scenes["BattleQuest"] = BattleQuest;
            PlayerLoop.Scenes["BattleEndless"] = BattleEndless;
        }

        static void Battle()
        {
            PlayerLoop.Spawn<CanvasLayers>("Canvas");
            PlayerLoop.Spawn<WeaponManager>("WeaponManager");
            PlayerLoop.Spawn<ParticleBurstAttack>("ParticleBurstAttack", p => Items<ParticleSystem>(p, "systems", 4));
            PlayerLoop.Spawn<ParticleBurstElement>("ParticleBurstElement", p => Items<ParticleSystem>(p, "systems", 3));
            PlayerLoop.Spawn<ButtonPanelBackground>("ButtonPanelBackground");
            PlayerLoop.Spawn<ItemPanel>("ItemPanel");
            PlayerLoop.Spawn<ButtonUnitManager>("ButtonUnitManager", m =>
            {
                Items<Sprite>(m, "unitClassIcons", 3);
                Items<Sprite>(m, "unitElementFrame", 3);
                Items<Sprite>(m, "unitRaretyStar", 5);
                // The labels the button builds in its Awake (hidden fields the scene leaves empty).
                foreach (string label in new[] { "textLevel", "raretyLabel" }) Refer(Child<ButtonUnitVisual>(m, "btnVisual"), label, null);
            });
            PlayerLoop.Spawn<MagicButtonManager>("MagicButtonManager", m => Items<Sprite>(m, "btnIcon", 3));
            PlayerLoop.Spawn<SummonPoinstIndicator>("SummonPoinstIndicator", s =>
            {
                Set(s, "SummonPointValue", Digits(s, "summonPoints", 2));
                Set(s, "SummonPointMax", Digits(s, "summonPointsMax", 2));
                Set(s, "SummonPointNumberSprite", Numbers());
                Items<Sprite>(s, "ButtonBackSprite", 2);
                Items<Sprite>(s, "UpInfoSprite", 2);
                Animation anim = Child<Animation>(s, "summonPointAnim");
                foreach (string clip in new[] { "SummonPointUpgradeReady", "SummonPointsPressed", "SummonIdle" }) anim.AddClip(new AnimationClip { name = clip }, clip);
            });
            PlayerLoop.Spawn<EnemyCounter>("EnemyCounter", c =>
            {
                Set(c, "EnemyCountValue", Digits(c, "enemies", 3));
                Set(c, "EnemyCountSprite", Numbers());
            });
            PlayerLoop.Spawn<PauseButton>("PauseButton", p => new GameObject("icon").transform.SetParent(p.transform, false));
            PlayerLoop.Spawn<CollectedDropItemIndicator>("CollectedDropItemIndicator");
            PlayerLoop.Spawn<BattleStartCountdown>("BattleStartCountdown");
            PlayerLoop.Spawn<BattleClearAnim>("BattleClearAnim");
            PlayerLoop.Spawn<WarningBoss>("WarningBoss");
            PlayerLoop.Spawn<PopupOK>("PopupOK");
            PlayerLoop.Spawn<PopupCancelOK>("PopupCancelOK", p => Add<UnityEngine.UI.Text>(p, "btnOK", "btnCancel"));
            PlayerLoop.Spawn<PopupReward>("PopupReward");
            PlayerLoop.Spawn<PopupFriendRequest>("PopupFriendRequest");
        }

        static void BattleQuest()
        {
            PlayerLoop.Spawn<ResultScreenQuest>("ResultScreenQuest");
            PlayerLoop.Spawn<PopupBattleContinue>("PopupBattleContinue");
            PlayerLoop.Spawn<PopupQuestClear>("PopupQuestClear", p =>
            {
                Items<GameObject>(p, "StarObject", 3, typeof(UnityEngine.UI.Image));
                Items<Animation>(p, "GlowAnim", 1);
                Add<UnityEngine.UI.Image>(p, "LvUpAnim", "GlowAnim0");
                LevelNumbers(Child<LevelProgressBar>(p, "progressBar"));
            });
        }

        static void BattleEndless()
        {
            // The wave banner shows for its clip's 2 s; its two digits (tens first) are named after theirs.
            PlayerLoop.Spawn<Wave>("Wave", w =>
            {
                w.GetComponent<Animation>().clip = new AnimationClip { name = "wave", length = 2f };
                System.Array numbers = Serializables(w, "numbers", 10), num = Serializables(w, "num", 2);
                Sprite[] digits = Numbers();
                for (int i = 0; i < digits.Length; i++) Set(numbers.GetValue(i), "num", digits[i]);
                SpriteRenderer[] places = Digits(w, "wave", 2);
                for (int i = 0; i < places.Length; i++) Set(num.GetValue(i), "num", places[places.Length - 1 - i]);
                Set(w, "numbers", numbers);
                Set(w, "num", num);
            });
            PlayerLoop.Spawn<PopupQuestClear_Endless>("PopupQuestClear_Endless");
        }

        static Sprite[] Sprites(int count)
        {
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; i++) sprites[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            return sprites;
        }

        // The ten digit sprites, named after their digits.
        static Sprite[] Numbers()
        {
            Sprite[] digits = Sprites(10);
            for (int i = 0; i < digits.Length; i++) digits[i].name = i.ToString();
            return digits;
        }

        // A number's digit renderers on a child object of that name, the highest place first as the player reads them;
        // given ones first, as the code indexes them.
        static SpriteRenderer[] Digits(Component owner, string name, int places)
        {
            Transform number = new GameObject(name).transform;
            number.SetParent(owner.transform, false);
            SpriteRenderer[] digits = Blanks<SpriteRenderer>(number, places);
            System.Array.Reverse(digits);
            return digits;
        }

        // The items of an array field of serializable objects, their sprites blank, their renderers on child objects.
        static System.Array Serializables(Component owner, string field, int count)
        {
            System.Type type = Field(owner, field).FieldType.GetElementType();
            System.Array items = System.Array.CreateInstance(type, count);
            for (int i = 0; i < count; i++)
            {
                object item = System.Activator.CreateInstance(type, true);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(item, f.FieldType == typeof(Sprite) ? (object)Sprites(1)[0] : Blanks<SpriteRenderer>(owner, 1)[0]);
                items.SetValue(item, i);
            }
            return items;
        }

        // Components on child objects of the owner, one each.
        static T[] Blanks<T>(Component owner, int count) where T : Component
        {
            T[] blanks = new T[count];
            for (int i = 0; i < count; i++) blanks[i] = PlayerLoop.Spawn<T>(typeof(T).Name + i, null, owner.transform);
            return blanks;
        }
    }
}
