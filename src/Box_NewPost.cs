/*
 * Form for writing a social post or editing an existing one. Show(postModel) fills the fields and
 * keeps the model, which puts the form in edit mode; with no model kept, submit creates a new
 * post. onSubmit checks both fields, shows the busy indicator and calls UpdatePost or AddNewPost.
 * callbackSubmit picks its message from the same model field, so Hide, which clears it, runs only
 * after the message.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using AldaRex;

public class Box_NewPost : HUDBox 
{
    public InputField inputFieldTitle;
    public InputField inputFieldPostDetails;

    public UI_Button btnSubmit;

    private PR_SocialPost m_postModel;

    private static Box_NewPost _instance = null;

    public static Box_NewPost instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType(typeof(Box_NewPost)) as Box_NewPost;
                if (_instance == null)
                    Debug.Log("Could not locate an MenuManager object. \n You have to have exactly one MenuManager in the scene.");
            }
            return _instance;
        }
    }
    void OnApplicationQuit()
    {
        _instance = null;
    }

    protected override void Started()
    {
        base.Started();
        btnSubmit.AddEventListener(this.gameObject,"onSubmit", "onSelectionChanged");
    }

    /// <summary>
    /// postModel is dereferenced, so it must not be null here. The create path relies on
    /// m_postModel being null, as it is before any Show call and after each Hide.
    /// </summary>
    public void Show(PR_SocialPost postModel)
    {
        base.Show();

        m_postModel = postModel;
        inputFieldTitle.text = postModel.title;
        inputFieldPostDetails.text = postModel.text;
    }

    public override void Hide()
    {
        base.Hide();
        m_postModel = null;
    }

    void onSubmit()
    {
        // Only fully empty fields are rejected, so whitespace passes. The first failing check
        // shows a warning and stops before any request is sent.
        if(inputFieldTitle.text == string.Empty)
        {
            UI_MessageBox.instance.Show(this.gameObject, "ID_Warning", "ID_PostTitleNeed", MessageBoxType.OK, -1, true);
            return;
        }

        if(inputFieldPostDetails.text == string.Empty)
        {
            UI_MessageBox.instance.Show(this.gameObject, "ID_Warning", "ID_PostDetailsNeed", MessageBoxType.OK, -1, true);
            return;
        }

        BusyIndicatorBox.instance.Show();

        if (m_postModel != null)
        {
            // Edits keep the model's ID; both paths send the type "post".
            PR_SocialPost.UpdatePost(m_postModel.ID,inputFieldTitle.text, inputFieldPostDetails.text, "post", callbackSubmit);
        }
        else
        {
            PR_SocialPost.AddNewPost(inputFieldTitle.text, inputFieldPostDetails.text, "post", callbackSubmit);
        }
    }


    int callbackSubmit(WWW call)
    {
        BusyIndicatorBox.instance.Hide();

        if (string.IsNullOrEmpty(call.error))
        {
            int responseCode = -1;
            Hashtable response = PR_Resource.LoadData(call.text, out responseCode);
            if (responseCode == PR_Resource.HTTP_OK)
            {
                if (m_postModel != null)
                {
                    UI_MessageBox.instance.Show(this.gameObject, "ID_Successful", "ID_PostUpdated", MessageBoxType.OK, -1, true);
                }
                else
                {
                    UI_MessageBox.instance.Show(this.gameObject, "ID_Successful", "ID_PostCreated", MessageBoxType.OK, -1, true);
                }


                // Fields are cleared only on success, so a failed submit keeps the typed text for
                // another try.
                inputFieldTitle.text = string.Empty;
                inputFieldPostDetails.text = string.Empty;

                Hide();
            }
            else // Other than OK
            {
                UI_MessageBox.instance.Show(this.gameObject, 
                    "Error",
                    call.text
                    , MessageBoxType.OK,-1,false);
            }
        }
        else // Server or connection problems
        {
            UI_MessageBox.instance.Show(this.gameObject, "ID_Error", "ID_ConnectionError", MessageBoxType.OK, 1, true);
        }
        return 0;
    }
}
