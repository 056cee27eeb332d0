using System;
using System.Collections.Generic;

namespace Scripts.DataLayer.Dialog
{
    /// <summary>
    /// Represents dialog entity and includes 
    /// a dictionary that of DialogObjects
    /// </summary>
    public class DialogData
    {
        /// <summary>
        /// All setters are private, so these values are fixed after construction. The dictionary is
        /// held by reference, so later changes by the caller show through here.
        /// </summary>
        public DialogData(Dictionary<DialogElement, List<DialogEntityBuilder>> dialogObjects,
                            string name,
                            DialogType type,
                            int sortingOrder)
        {
            this.DialogObjects = dialogObjects;            
            this.Name = name;            
            this.Type = type;
            this.SortingOrder = sortingOrder;
        }
        
        
        /// <summary>
        /// Gets the dialog objects. 
        /// This dictionary takes dialog element types key and 
        /// list of DialogEntityBuilders value. This DialogEntitiyBuilders
        /// have basic informations about dialog records.
        /// </summary>
        public Dictionary<DialogElement, List<DialogEntityBuilder>> DialogObjects { get; private set;}

        /// <summary>
        /// Gets the dialog name 
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the dialog type
        /// </summary>
        public DialogType Type { get; private set; }

        /// <summary>
        /// Gets the dialog sorting order
        /// </summary>
        public int SortingOrder { get; private set; }
    }
}
