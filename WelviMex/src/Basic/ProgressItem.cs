/*
 * Tracks a sub-task's progress and scales it onto a parent's range, exposing a cancel flag through
 * volatile fields so other threads see updates.
 */
namespace WelviMex.Basic
{
    public class ProgressItem
    {
        int parentMaximum;
        int parentValue = 0;
        int lastParentValue = 0;
        int maximum = 0;
        volatile int value;
        volatile bool isCanceled = false;

        public ProgressItem(int parentMaximum)
        {
            this.parentMaximum = parentMaximum;
            

        }

        public int ParentMaximum
        {
            get { return  parentMaximum; }
        }

        public int ParentValue 
        {
            get { return parentValue; }
        }
         
        
        public int  Maximum
        {
            get { return maximum; }
            set { maximum = value; }
        }

        public int Value
        {
            get { return this.value; }
            set { 
                this.value = value;
                // The long cast keeps the product from overflowing; for example ParentMaximum 100,
                // Maximum 400 and value 150 give 37. Maximum must be non-zero before Value is set,
                // or integer division throws.
                int newParentValue = (int)((long)this.ParentMaximum * value / Maximum);
                
                if ( newParentValue != lastParentValue )
                {
                    lastParentValue = newParentValue;
                    parentValue = newParentValue;
                }
            }
        }
           
        public bool  IsCanceled
        {
            get { return isCanceled; }
            set { isCanceled = value; }
        }


    }
}
