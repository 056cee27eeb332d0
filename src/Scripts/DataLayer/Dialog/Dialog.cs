/*
 * Writes text into a dialog's child text meshes named Message and Title, and can fill the message
 * with a random teasing line chosen by the dialog's type. Data must be assigned before
 * SetRandomMessage is called.
 */
using System;
using UnityEngine;
using Scripts.Utilities.Teasing;
using Scripts.Utilities;

namespace Scripts.DataLayer.Dialog {
    public class Dialog : MonoBehaviour {
        public bool HasRandomMessage {
            get;
            set;
        }

        public DialogData Data {
            get;
            set;
        }

        private tk2dTextMesh messageTextMesh;

        /// <summary>
        /// Sets the message. 
        /// </summary>
        /// <param name="message">the message that user will see</param>
        public void SetMessage(string message) {
            // Null or empty input leaves the current text unchanged.
            if (string.IsNullOrEmpty(message))
                return;
            
            // A child named Message must exist; the check below only handles a child that has no
            // tk2dTextMesh.
            messageTextMesh =  gameObject.transform.FindChild("Message").GetComponent<tk2dTextMesh>();
                
            if(messageTextMesh != null)
            {
                // Sizes the mesh to the raw length. Each escaped newline shrinks by one character
                // when replaced, so this always leaves enough room.
                messageTextMesh.maxChars = message.Length;
                messageTextMesh.text = message.Replace("\\n", "\n");
                messageTextMesh.Commit();
            }            
        }

        /// <summary>
        /// Sets the title. 
        /// </summary>
        /// <param name="title">the title that will show user</param>
        public void SetTitle(string title) {
            if (string.IsNullOrEmpty(title))
                return;
            // Unlike the message, the title needs a Title child with a tk2dTextMesh, and escaped
            // newlines are not converted.
            tk2dTextMesh titleTextMesh = gameObject.transform.FindChild("Title").GetComponent<tk2dTextMesh>();
            titleTextMesh.maxChars = title.Length;
            titleTextMesh.text = title;
            titleTextMesh.Commit();
        }

        
        public void SetRandomMessage(){
            // Maps Data.Type to its teasing category through EnumUtil.TeasingDialogTypeHash, then
            // shows the result through SetMessage's empty-string guard.
            string message = TeasingProvider.GetRandomTeasingByType(EnumUtil.TeasingDialogTypeHash[Data.Type]);
            SetMessage(message);
        }
    }
}
