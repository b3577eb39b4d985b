/*
 * An empty class; it declares no constants, fields or methods.
 */
using UnityEngine;

public class AttType {
}
