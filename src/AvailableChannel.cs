/*
 * One channel or series entry; stream_icon and cover are picture URLs.
 */
using System;

[Serializable]
public class AvailableChannel
{
    public string name;
    public int stream_id;
    public string stream_icon;
    public string cover;
}
