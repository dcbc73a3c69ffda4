/*
 * Carries a page id (default -1) and a text (default empty) as event data derived from
 * `EventArgs`.
 */
using System;

namespace VlcPlayer
{
    public class MultiPageParameter : EventArgs
    {
        private int Id = -1;
        public int PageId
        {
            get { return Id; }
            set { Id = value; }
        }
        private string Text = string.Empty;
        public string _Text
        {
            get { return Text; }
            set { Text = value; }
        }

        public MultiPageParameter()
        {
                       
        }

        public MultiPageParameter(int id)
        {
            Id = id;               
        }


    }
}
