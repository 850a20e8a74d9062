/*
 * Opens pages in the external browser through Application.OpenURL, reading each address from
 * localized text by key, so the links can differ per locale. The customer support link also
 * appends the current user id without its first character.
 */
using UnityEngine;
using House;
using BriteVel;
namespace MaisonGUI
{
    public class HTMLButton : MonoBehaviour
    {
        private void OpenInfo()
        {
            Application.OpenURL(LocalManager.GetText("code.HTMLlink.infoURL"));
        }

        private void OpenFAQ()
        {
            Application.OpenURL(LocalManager.GetText("code.HTMLlink.faqURL"));
        }

        private void OpenCustomerSupport()
        {
            string urlOpen = LocalManager.GetText("code.HTMLlink.customerSupportURL");
            //удаляем первую букву с индетификатора
            Application.OpenURL(urlOpen + UserDataUser.Id.Remove(0, 1));
        }

        private void OpenTermsOfUse()
        {
            Application.OpenURL(LocalManager.GetText("code.HTMLlink.termsOfUseURL") );
        }

        private void OpenSignage()
        {
            Application.OpenURL(LocalManager.GetText("code.HTMLlink.diamondShop"));
        }

        public void OpenCredits()
        {
            Application.OpenURL(LocalManager.GetText("code.HTMLlink.credits"));
        }
    }
}
