/*
 * One EPG listing; APIhandler keeps only those whose has_archive is 1.
 */
using System;

[Serializable]
public class Catchup
{
    public string title;
    public string start;
    public string end;
    public int has_archive;
}
