/*
 * One series episode; id and container_extension form its stream file name.
 */
using System;

[Serializable]
public class Episode
{
    public string id;
    public string title;
    public string container_extension;
    public EpisodeInfo info;
}
