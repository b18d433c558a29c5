// Until Teen Patti (src/tp) comes into the build: its two singletons that Ludo's
// MenuHandller.leave_to_rummy destroys, with only the member it uses. Teen Patti's own TestSocketIO
// and tp/DataManager.cs replace them: delete this file when they come in.
using UnityEngine;

namespace tp
{
    public class TestSocketIO : MonoBehaviour
    {
        public static TestSocketIO Instance;
    }

    public class DataManager : MonoBehaviour
    {
        public static DataManager Instance;
    }
}
