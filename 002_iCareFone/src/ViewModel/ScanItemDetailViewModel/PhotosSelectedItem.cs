/*
 * Represents one selectable photo in a list, exposing its selection state, template type and
 * thumbnail as bindable properties and carrying the photo's PhotoInfoWrapper and a compress flag.
 * Changing IsSelected notifies listeners through ItemSelectChangedEvent.
 */
using System;
using System.Windows.Media;
using DeviceService;

namespace iCareFone.ViewModel.ScanItemDetailViewModel
{
    public class PhotosSelectedItem : ViewModelBase
    {
        public event ItemSelectChangedEventHandel ItemSelectChangedEvent;

        private bool isCanCompress = false;
        
        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
                // The event is raised on every assignment, even one that leaves the value
                // unchanged; only the property-change notification is skipped in that case.
                if (ItemSelectChangedEvent != null) 
                {
                    ItemSelectChangedEvent(this, EventArgs.Empty);
                }
            }
        }

        private int templateType;
        public int TemplateType  
        {
            get { return templateType; }
            set 
            { 
                // Unlike IsSelected, this raises the notification even when the same value is
                // assigned again.
                templateType = value; 
                RaisePropertyChanged("TemplateType"); 
            }
        }

        private ImageSource thumbnailSource;
        public ImageSource ThumbnailSource 
        {
            get { return thumbnailSource; }
            set { thumbnailSource = value; RaisePropertyChanged("ThumbnailSource"); }
        }


        private PhotoInfoWrapper info;
        public PhotoInfoWrapper Info 
        {
            get { return info; }
            set { info = value; }
        }

        /// <summary>
        /// Neither this nor Info raises a change notification, so bindings do not see later
        /// updates.
        /// </summary>
        public bool IsCanCompress
        {
            get { return isCanCompress; }
            set { isCanCompress = value; }
        }
    }
}
