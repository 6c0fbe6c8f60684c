/*
 * An objective item type adding nothing beyond ObjectiveItem.
 */
using UnityEngine;

public class Destructible : ObjectiveItem {


}
