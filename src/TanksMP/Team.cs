using UnityEngine;

namespace TanksMP
{   
    //a team class
    [System.Serializable]
    public class Team
    {
        public TeamType Type;
        public string name;         //name of team
        public Material material;   //team material, for example the blue material
        /// <summary>
        /// Spawn points; one with a BoxCollider spreads spawns over its area.
        /// </summary>
        public Transform[] spawns;  //array of spawn points
    }
}
