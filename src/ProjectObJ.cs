/*
 * Plain data holder: an aspect string with code-line and variable arrays.
 */
using Newtonsoft.Json;




public class ProjectObJ
{
    public string aspect { get; set; }
    public string[] code { get; set; }
    public string[] varibles { get; set; }

}
