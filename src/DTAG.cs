/*
 * Builds color-marked log labels once, in the static constructor, so log calls can prefix messages
 * with a tag wrapped in Unity rich-text color markup. Each public field holds one finished label
 * after the class is first used.
 */
using UnityEngine;

public class DTAG
{
    static public string CLIENT = null, SERVER = null, FILE = null, 
        JSON = null, FUNC = null, VALUE = null, AWAKE = null, START = null;

    static DTAG()
    {
        string[] tag = new string[8] { "CLIENT", "SERVER", "FILE", "JSON", "FUNC", "VALUE", "AWAKE", "START" };
        
        string[] colors = new string[]
                {
                "orange",
                "lime",
                "yellow",
                "purple",
                "cyan",
                "white",
                "magenta",
                "red"
                };
       
        for (int i = 0; i < tag.Length; ++i)
        {
            // Pairs tag and color by index, so both arrays must keep the same order and length;
            // index 1, for example, yields <color=lime>SERVER</color>.
            tag[i] = "<color=" + colors[i] + ">" + tag[i] + "</color>"; 
            
            // Stores each finished label in the field that matches its position in the tag array.
            switch (i)
            {
                case 0:
                    CLIENT = tag[i];
                    break;
                case 1:
                    SERVER = tag[i];
                    break;
                case 2:
                    FILE = tag[i];
                    break;
                case 3:
                    JSON = tag[i];
                    break;
                case 4:
                    FUNC = tag[i];
                    break;
                case 5:
                    VALUE = tag[i];
                    break;
                case 6:
                    AWAKE = tag[i];
                    break;
                case 7:
                    START = tag[i];
                    break;
            }
        }
    }
}
