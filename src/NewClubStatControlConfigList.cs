/*
 * A ClubStatConfigList typed to NewClubStatControlConfig, adding no members of its own.
 */
using UnityEngine;

public class NewClubStatControlConfigList : ClubStatConfigList<NewClubStatControlConfig>
{

}
