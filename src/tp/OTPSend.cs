using UnityEngine;
using UnityEngine.UI;

namespace tp
{
    public partial class OTPSend : MonoBehaviour
    {
        string randomNumber;
        public InputField txtVerOTP;
        // Start is called before the first frame update
        void Start()
        {
            login();
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void Verify()
        {
            if(txtVerOTP.text==randomNumber)
            {
                print("Yes");
            }
            else
            {
                print("wrong");
            }
        }
    }
}
