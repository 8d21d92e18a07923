// Stand-in for TextMeshPro's text component: it only holds the text that src/ sets.
namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
