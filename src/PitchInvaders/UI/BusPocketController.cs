/*
 * Moves this UI element down on a fixed set of device models. On Awake it lowercases
 * SystemInfo.deviceModel and deviceName and tests each against a list of model substrings. If
 * either field matches any entry, it sets the RectTransform's anchored position to (0, -90). On
 * other devices the position set in the scene is left alone, and nothing is checked again after
 * Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace PitchInvaders.UI
{
    public class BusPocketController : MonoBehaviour
    {
        public void Awake()
        {
            bool isAffected = false;
            // The match is a case-insensitive substring test, so a name that merely contains an
            // entry, such as one with an extra suffix, also matches.
            if (SystemInfo.deviceModel.ToLower().Contains("lg g7") || SystemInfo.deviceName.ToLower().Contains("lg g7"))
            {
                isAffected = true;
            }
            if (SystemInfo.deviceModel.ToLower().Contains("essential phone") || SystemInfo.deviceName.ToLower().Contains("essential phone"))
            {
                isAffected = true;
            }
            if (SystemInfo.deviceModel.ToLower().Contains("oneplus 6") || SystemInfo.deviceName.ToLower().Contains("oneplus 6"))
            {
                isAffected = true;
            }
            if (SystemInfo.deviceModel.ToLower().Contains("p20 pro") || SystemInfo.deviceName.ToLower().Contains("p20 pro"))
            {
                isAffected = true;
            }
            if (SystemInfo.deviceModel.ToLower().Contains("huawei p20") || SystemInfo.deviceName.ToLower().Contains("huawei p20"))
            {
                isAffected = true;
            }
            if (SystemInfo.deviceModel.ToLower().Contains("zenfone 5") || SystemInfo.deviceName.ToLower().Contains("zenfone 5"))
            {
                isAffected = true;
            }
            if (SystemInfo.deviceModel.ToLower().Contains("huawei p20") || SystemInfo.deviceName.ToLower().Contains("huawei p20"))
            {
                isAffected = true;
            }

            if (isAffected)
            {
                RectTransform rTransform = gameObject.GetComponent<RectTransform>();
                // Both axes are overwritten, so any authored horizontal offset is replaced by 0.
                rTransform.anchoredPosition = new Vector2(0, -90);
            }
        }
    }
}
