/*
 * Shows typed input through the mask "##/##/####": each character replaces the next "#", then the
 * text is cut after the last filled slot. The result is written to outputText. For example, "1203"
 * fills the mask to "12/03/####", and the cut gives "12/03".
 */
using UnityEngine;
using UnityEngine.UI;
public class CreateValidDOb : MonoBehaviour
{
    public Text outputText;
    // Start is called before the first frame update
    void Start()
    {
        InputField inputField = this.GetComponent<InputField>();
        inputField.onValueChanged.AddListener(OnValueChanged);
    }
    public void OnValueChanged(string input)
    {
        int placeHolderPos = 0;
        string mask = "##/##/####";
        for (int i = 0; i < input.Length; i++)
        {
            // placeHolderPos keeps the position just filled, which the trim below uses.
            placeHolderPos = mask.IndexOf("#");
            if (placeHolderPos < 0)
            {
                break;
            }
            if (placeHolderPos == 0)
            {
                mask = input[i] + mask.Substring(placeHolderPos + 1);
            }
            else if (placeHolderPos == (mask.Length - 1))
            {
                mask = mask.Substring(0, placeHolderPos) + input[i];
            }
            else
            {
                mask = mask.Substring(0, placeHolderPos)
                    + input[i]
                    + mask.Substring(placeHolderPos + 1);
            }
        }
        // remove all remaining ## and ##/ placeholders
        if (placeHolderPos >= 0)
        {
            // For "12", the last fill is at 1, so the text is cut to "12". Empty input gives "".
            // With nine or more characters, no "#" is left, the search gives -1 and no cut is
            // made.
            mask = mask.Substring(0, input.Length > 0 ? placeHolderPos + 1 : 0);
        }

        outputText.text = mask;
        Debug.Log(mask);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
