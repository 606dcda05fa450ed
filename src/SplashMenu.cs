/*
 * Sets up the app at launch and then loads the menu scene behind a progress bar. Awake sets the
 * frame rate, starts the native and payment wrappers, and picks the resolution and quality from
 * the screen width. Start checks Android permissions and wipes saved data when no life start time
 * is stored. It then starts the load coroutine, which keeps this object alive across the scene
 * change until loading finishes.
 */
using AldaRex;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashMenu : Menu
{
    public UI_ProgressBar progressBar;
    /// <summary>
    /// These settings are passed once to the native payment setup in Awake.
    /// </summary>
    string codaEnvironment = "Production";
    string codaAPIKey = "YOUR_CODA_API_KEY";
    string codaCountry = "Myanmar";
    string codaCurrency = "mmk";
    short codaCountryCode = 104;
    short codaCurrencyCode = 104;

    void Awake()
    {
        Application.runInBackground = true;
        PR_IAPManager.AssignCODATable();
        Application.targetFrameRate = 60;
        PR_NativeWrapper.Initialise("shankoemee_tournaments", "ShanKoeMee Tournaments");
        PR_NativeWrapper.InitialiseCODAPayment(codaAPIKey, codaEnvironment, codaCountry, codaCurrency, codaCountryCode, codaCurrencyCode);
        // Screens wider than 1300 pixels get 1280x720, quality level 2 and at least 60 fps; the
        // rest get 800x450, level 1 and at most 45 fps. Example: with the target of 60 set above,
        // the smaller branch gives Min(45, 60) = 45.
        if (Screen.currentResolution.width > 1300)
        {
            Screen.SetResolution(1280, 720, true);
            QualitySettings.SetQualityLevel(2, true);
            Application.targetFrameRate = Mathf.Max(60, Application.targetFrameRate);
        }
        else
        {
            Screen.SetResolution(800, 450, true);
            QualitySettings.SetQualityLevel(1, true);
            Application.targetFrameRate = Mathf.Min(45, Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
        }
    }

    void Start()
    {
        CheckPermissions();

        // An empty LifeStartTime counts as having no saved profile, so stored data is cleared
        // before the menu loads.
        if (PlayerProfile.LifeStartTime == string.Empty)
        {
            PlayerProfile.ClearSavedData();
        }

        StartCoroutine(loadAsync("Menu"));
    }

    IEnumerator loadAsync(string levelName)
    {
        yield return new WaitForSeconds(1f);
        DontDestroyOnLoad(gameObject); // outlives the splash scene to see the load through
        AsyncOperation operation = SceneManager.LoadSceneAsync(levelName);

        // Yields one frame per pass and feeds the load progress to the bar until the load
        // completes; the object then destroys itself in the new scene.
        while (!operation.isDone)
        {
            yield return operation.isDone;
            progressBar.SetAmount(operation.progress);
        }
        Debug.Log("load done");
        Destroy(gameObject);
    }

    private void CheckPermissions()
    {
        // CALL_PHONE is checked only once READ_PHONE_STATE is granted, so at most one of the two
        // is requested per launch. A request is made only when the status says one can be made.
        AndroidPermissions.StatusResponse permissionStatus = (AndroidPermissions.StatusResponse)PR_NativeWrapper.GetPermissionStatus("android.permission.READ_PHONE_STATE");
        if (permissionStatus != AndroidPermissions.StatusResponse.PERMISSION_RESPONSE_GRANTED)
        {
            Debug.Log("Requesting a new permission request since it's not granted yet : READ_PHONE_STATE");
            if (permissionStatus == AndroidPermissions.StatusResponse.PERMISSION_RESPONSE_CAN_REQUEST)
            {
                PR_NativeWrapper.RequestPermission("android.permission.READ_PHONE_STATE");
            }
        }
        else
        {
            Debug.Log("READ_PHONE_STATE permission already granted!");
            permissionStatus = (AndroidPermissions.StatusResponse)PR_NativeWrapper.GetPermissionStatus("android.permission.CALL_PHONE");
            if (permissionStatus != AndroidPermissions.StatusResponse.PERMISSION_RESPONSE_GRANTED)
            {
                Debug.Log("Requesting a new permission request since it's not granted yet : CALL_PHONE");
                if (permissionStatus == AndroidPermissions.StatusResponse.PERMISSION_RESPONSE_CAN_REQUEST)
                {
                    PR_NativeWrapper.RequestPermission("android.permission.CALL_PHONE");
                }
            }
            else
            {
                Debug.Log("CALL_PHONE permission already granted!");
            }
        }

        // The BILLING status is always read but acted on only when the network country ISO is not
        // "mm".
        permissionStatus = (AndroidPermissions.StatusResponse)PR_NativeWrapper.GetPermissionStatus("com.android.vending.BILLING");
        string countryISO = PR_NativeWrapper.NetworkCountryISO;
        if (countryISO != "mm")
        {

            if (permissionStatus != AndroidPermissions.StatusResponse.PERMISSION_RESPONSE_GRANTED)
            {
                Debug.Log("Requesting a new permission request since it's not granted yet : BILLING");
                if (permissionStatus == AndroidPermissions.StatusResponse.PERMISSION_RESPONSE_CAN_REQUEST)
                {
                    PR_NativeWrapper.RequestPermission("com.android.vending.BILLING");
                }
            }
            else
            {
                Debug.Log("BILLING permission already granted!");
            }
        }
    }
}
