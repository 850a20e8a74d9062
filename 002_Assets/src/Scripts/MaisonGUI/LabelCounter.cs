/*
 * Extends the jumping label with a count-up. A positive target animates from zero and finishes
 * with a jump; any other value is set at once.
 */
using UnityEngine;
using UnityEngine.UI;
using House;
using Root;
using EldeVio;
using System.Collections;
using System.Collections.Generic;
using BriteVel;

namespace MaisonGUI
{
    //отвечает за отображение и счётчик кол-ва ресурсов
    [RequireComponent(typeof(Text))]
    public class LabelCounter : LabelJumping
    {
        [SerializeField]
        private string prefix = string.Empty;

        public void LabelGoTo(int number)
        {
            if (number > 0)
            {
                // Stopping any running count or jump keeps two animations from writing the text
                // and scale at the same time.
                StopAllCoroutines();
                StartCoroutine(LabelCount(number));
            }
            else
            {
                SetNumber(number);
            }
        }

        IEnumerator LabelCount(int number)
        {
            float t = 0;
            label.text = "0";
            while (t <= 1f)
            {
                // t grows by half the frame time, so the count lasts about two seconds. For a
                // target of 200 at t = 0.5 the text reads 100, without the prefix, which only the
                // final SetNumber adds.
                t += Time.deltaTime * 0.5f;
                label.text = Mathf.RoundToInt(Mathf.Lerp(0, (float)number, t)).ToString();
                yield return t;
            }
            SetNumber(number);
            StartCoroutine(Jump());
        }

        public void SetNumber(int num)
        {
            //вдруг Awake не выполнился
            if (label == null)
            {
                Init();
            }
            label.text = prefix + num;
        }
    }
}
