/*
 * Names the string keys used with the network API: the server's ID, the all-clients and
 * other-clients target IDs, message subjects, and the names of data values. These match the
 * target, subject and (name, value) parameters of the send methods.
 */
namespace TELSALIA.Network
{
    public static class NetworkConstants_G
    {
        // NetworkID of the clients
        public const string SERVER_ID = "SERVER_ID";

        // NetworkID targets
        public const string TARGET_ALL_CLIENTS = "TARGET_ALL_CLIENTS";
        public const string TARGET_OTHER_CLIENTS = "TARGET_OTHER_CLIENTS";

        // Subjects
        public const string SUBJECT_ASK_ID = "SUBJECT_ASK_ID";
        public const string SUBJECT_MESSAGE = "SUBJECT_MESSAGE";
        public const string SUBJECT_SET_ID = "SUBJECT_SET_ID";
        public const string SUBJECT_SERVER_DISCONNECTED = "SUBJECT_SERVER_DISCONNECTED";
        public const string SUBJECT_CLIENT_DISCONNECTED = "SUBJECT_CLIENT_DISCONNECTED";

        // Data name
        public const string DATA_USER_ID = "DATA_USER_ID";
        public const string DATA_MESSAGE = "DATA_MESSAGE";
        public const string DATA_NETWORK_ID = "DATA_NETWORK_ID";
        public const string DATA_NETWORK_VALUE = "DATA_NETWORK_VALUE";

        public const string DISCONNECT_CLIENT = "DISCONNECT_CLIENT";
    }
}
