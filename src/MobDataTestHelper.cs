/*
 * Scene component holding the mob database that MobDatabaseTest reads.
 */
using UnityEngine;

public class MobDataTestHelper : MonoBehaviour
{
    public Brarorix.Concept.Global.MobsData.MobDatabase databse;
}
