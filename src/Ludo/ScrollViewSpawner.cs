/*
 * Base class for list screens. A subclass calls ClearContainer to drop the old rows, then calls
 * SpawnElement once per row. Each call adds an active copy of elementPrefab under container and
 * returns it so the row can be filled. KycDetails2 is a nested serializable record for KYC
 * replies.
 */
using System;
using UnityEngine;

namespace Ludo
{
    /// <summary>A screen that lists rows: each row is a copy of elementPrefab in container.</summary>
    public class ScrollViewSpawner : MonoBehaviour
    {
        public GameObject elementPrefab;
        public Transform container;

        /// <summary>
        /// Returns the new row so the caller can fill its texts and images.
        /// </summary>
        protected GameObject SpawnElement()
        {
            GameObject element = Instantiate(elementPrefab, container);
            // Activating the copy makes it show even when elementPrefab itself is saved inactive
            // as a template.
            element.SetActive(true);
            return element;
        }

        protected void ClearContainer()
        {
            foreach (Transform child in container)
            {
                // Destroy only takes effect at the end of the frame, so destroying children inside
                // this foreach does not disturb the loop. Old rows still count as children until
                // then.
                Destroy(child.gameObject);
            }
        }

        /// <summary>The KYC record of the getKyc reply.</summary>
        [Serializable]
        public class KycDetails2
        {
            /// <summary>
            /// Field names must match the reply's JSON keys, or those fields stay null.
            /// </summary>
            public string userId, adharNo, panNo, adharFrontImageURL, adharBackImageURL, panImageURL, bankName, accountNo, ifscCode, bankAddress, accountHolderName;
            public string mobileStatus, adharStatus, panStatus, bankStatus, adharRejectionMessage, panRejectionMessage, bankRejectionMessage;
            public bool isMobileVerified, isAdharVerified, isPanVerified, isBankVerified;
        }
    }
}
