/*
 * Server base URL on which the API and stream addresses are built.
 */
using System;

[Serializable]
public class ServerInfo
{
    public string serverurl;
}
