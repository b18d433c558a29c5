using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RegistrationManager : MonoBehaviour
{
    public static RegistrationManager instance;

    private void Awake()
    {
        instance = this;
    }

    public void OnClickOnTab()
    {
        InputField[] inputFields = GetComponentsInChildren<InputField>();
        if (inputFields.Length <= 0)
        {
            return;
        }
        int index = Array.FindIndex(inputFields, x => x.gameObject == EventSystem.current.currentSelectedGameObject);
        InputField nextField = inputFields[(index + 1) % inputFields.Length];
        EventSystem.current.SetSelectedGameObject(nextField.gameObject);
        nextField.ActivateInputField();
    }

    public void OnClickOnEnter()
    {
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        if (selected != null && selected.GetComponent<InputField>() != null)
        {
            InputField inputField = selected.GetComponent<InputField>();
            inputField.DeactivateInputField();
            inputField.onEndEdit.Invoke(inputField.text);
        }
    }
}
