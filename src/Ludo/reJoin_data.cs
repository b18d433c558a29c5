/*
 * Plain data holders for a join request and its approval, each naming a table and sender socket.
 */
using UnityEngine;

namespace Ludo
{
    public class Join_request_msg_data
    {
        public float tableIdTOJoin;
        public string senderUserName;
        public string senderSocketId;
    }

    public class apporuve_Join_data
    {
        public string tableIdTOJoin;
        public string senderSocketId;
    }
}
