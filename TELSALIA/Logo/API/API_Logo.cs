/*
 * Holds a static logo service field, which stays null until some code assigns it, and declares a
 * logo contract with one coroutine that shows then hides the logo.
 */
using System.Collections;
using TELSALIA.Service;

namespace TELSALIA.Logo.API
{
    public static class API_Logo
    {
        //////////
        // Data //
        //////////
        #region Main
        
        public static Logo.API.ILogo_G Logo;

        #endregion
    }

    public interface ILogo_G
    {
        /////////////
        // Methods //
        /////////////
        
        IEnumerator ShowHideLogoAsync();
    }
}
