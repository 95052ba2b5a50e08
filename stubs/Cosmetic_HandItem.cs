// Stand-in for the game's hand cosmetic: the members that src/ reaches, and the plain part of
// Initialize that the plug-in's postfix rests on.
using UnityEngine;

#pragma warning disable CS0169, CS0649 // the private fields are reached by name through field refs

public class Cosmetic_HandItem
{
    public Cosmetic_HandItem_Data cosmeticData;
    private Dictionary<string, Material> materialDict;

    public void Initialize() => materialDict = new Dictionary<string, Material>();

    public class Cosmetic_HandItem_Data
    {
        public string id;
        public string globalMaterialBase;
        public List<SwapSprite> swapSprites = new();
        private Material globalMaterialSwap;
    }

    public class SwapSprite
    {
        public string materialBase;
        private Material material;
    }
}
