/*
 * Account credentials, placed as plain text into API and stream URLs.
 */
using System;

[Serializable]
public class UserInfo
{
    public string username;
    public string password;
}
