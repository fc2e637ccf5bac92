/*
 * MonoBehaviour that only exposes two public MessageWindow references, with no behavior.
 */
using UnityEngine;

public class StoreKitEventListenerCustomized : MonoBehaviour
{
	public MessageWindow purchaseMsgDialog;
	public MessageWindow shopDialog;
}
