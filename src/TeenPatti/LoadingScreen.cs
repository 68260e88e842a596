/*
 * Fills the attached Image from empty in steps of 0.05 per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace TeenPatti
{
    public class LoadingScreen : MonoBehaviour
    {
        private Image bar;


        void Start()
        {
            bar = gameObject.GetComponent<Image>();
            StartCoroutine(ProgressBar());
        }

        IEnumerator ProgressBar()
        {
            bar.fillAmount = 0;
            // Stops on the twentieth frame, when fillAmount reaches about 1.
            while (bar.fillAmount <= 0.98f)
            {
                bar.fillAmount += 0.05f;
                yield return null;
            }
        }
    }

}
