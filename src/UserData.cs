/*
 * Login data as Load reads it: account credentials and server.
 */
using System;

[Serializable]
public class UserData
{
    public UserInfo user_info;
    public ServerInfo server_info;
}
