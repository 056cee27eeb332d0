/*
 * Fluent builder that describes one dialog element. Each With method sets one property and returns
 * the same instance so calls can chain, and the private setters mean values change only through
 * these methods. Defaults are no button type, no text type and full alpha. Everything else keeps
 * its CLR default: null references, order 0, and zero Position and Scale unless set. ChangeImage
 * hands the backing sprite field to SpritePool by reference so the pool can replace it.
 */
using UnityEngine;

namespace Scripts.DataLayer.Dialog
{
    public class DialogEntityBuilder
    {
        public DialogEntityBuilder() 
        {
            this.buttonType = ButtonType.None;
            this.textType = TextType.None;
            this.Alpha = 1f;
        }

        public DialogElement Type { get; private set; }
        public string Name { get; private set; }
        public int Order { get; private set; }
        /// <summary>
        /// Defaults to 1, fully opaque, from the constructor.
        /// </summary>
        public float Alpha { get; private set; }
        public ButtonType buttonType { get; private set; }
        public TextType textType { get; private set; }
        public GameObject dObject { get; private set; }
        public tk2dTextMesh TextMesh { get; private set; }
        public tk2dButton Button { get; private set; }

        /// <summary>
        /// A public field is used because C# cannot pass a property by ref, and ChangeImage needs
        /// to pass it that way.
        /// </summary>
        public tk2dSprite _Image;
        public tk2dSprite Image 
        {
            get { return _Image;}
            private set
            {
                _Image = value;
            }
        }
        public Vector3 Position { get; private set; }        
        /// <summary>
        /// Stays Vector3.zero if WithScale is never called.
        /// </summary>
        public Vector3 Scale { get; private set; }
        public string parent { get; private set; }

        public DialogEntityBuilder WithType(DialogElement type) 
        {
            Type = type;
            return this;
        }        

        public DialogEntityBuilder WithName(string name)
        {
            Name = name;
            return this;
        }

        public DialogEntityBuilder WithOrder(int order)
        {
            Order = order;
            return this;
        }

        public DialogEntityBuilder WithAlpha(float alpha)
        {
            Alpha = alpha;
            return this;
        }

        public DialogEntityBuilder WithButtonType(ButtonType buttonType)
        {
            this.buttonType = buttonType;
            return this;
        }

        public DialogEntityBuilder WithTextType(TextType textType)
        {
            this.textType = textType;
            return this;
        }

        public DialogEntityBuilder WithGameObject(GameObject gameObject)
        {
            this.dObject = gameObject;
            return this;
        }

        public DialogEntityBuilder WithImage(tk2dSprite image)
        {
            this.Image = image;
            return this;
        }

        public DialogEntityBuilder WithButton(tk2dButton button)
        {
            this.Button = button;
            return this;
        }

        public DialogEntityBuilder WithTextMesh(tk2dTextMesh textMesh)
        {
            this.TextMesh = textMesh;
            return this;
        }

        public DialogEntityBuilder WithParent(string parent)
        {
            this.parent = parent;
            return this;
        }
        
        public DialogEntityBuilder WithPosition(Vector3 position)
        {
            this.Position = position;
            return this;
        }
        
        public DialogEntityBuilder WithScale(Vector3 scale)
        {
            this.Scale = scale;
            return this;
        }

        public void ChangeImage(string src)
        {
            // Because the field goes by ref, any sprite the pool assigns becomes the value that
            // Image returns afterwards.
            SpritePool.ChageDialogSprite(src, ref this._Image);
        }
    }
}
