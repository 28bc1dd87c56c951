using System;
using System.Collections.Generic;
using System.Linq;

using DiagramDesigner;
using System.Windows;

namespace DiagramDesigner
{
    //This class contains all restrictions on objects, layouts and projects.
    //To add a new restriction to any type create an Enforce object according
    //to the flavor(maybe layouts can be refered to as flavors) of the object (Pin, Message_single, Message_double, Message_triple,
    //Login_single_input, Login_double_input, Credit_card).The Enforce object contains all the
    //default objects for that particular flavor. Add all possible objects.
    public class Enforce
    {
        /// <summary>
        /// Set once by nothing shown here; the constructor fills only the lists and the function
        /// button table below.
        /// </summary>
        private string layout_name;

        private List<String> default_buttons = new List<string>();
        private List<String> default_labels = new List<string>();
        private List<String> default_images = new List<string>();
        private List<String> default_inputs = new List<string>();
        
        /// <summary>
        /// Exact number of function buttons of each kind a layout of this flavor must carry,
        /// counted over the layout items and every keyboard in its keyboard zone.
        /// </summary>
        private Dictionary<ButtonFunction, Int32> function_buttons = new Dictionary<ButtonFunction,int>();

        /// <summary>
        /// A flavor with no matching branch leaves every list and the function button table empty,
        /// so areFunctionButtonsValid then always returns false.
        /// </summary>
        public Enforce(LCTLayout.LayoutFlavor flavor)
        {
            //Set Default Button names.
            if(flavor == LCTLayout.LayoutFlavor.Pin)
            {
                default_buttons.Add("correction");//Since this is a backspace button set the name as correction
                default_labels.Add("label_0");
                default_labels.Add("label_1");
                default_images.Add("image_0");
                default_images.Add("image_1");
                default_inputs.Add("input_0");
                // Pin needs exactly one backspace, one cancel and one enter, and no clear, F1, F2,
                // F3 or shift button.
                function_buttons.Add(ButtonFunction.BackSpace, 1);
                function_buttons.Add(ButtonFunction.Cancel, 1);
                function_buttons.Add(ButtonFunction.Enter, 1);
                function_buttons.Add(ButtonFunction.Clear, 0);
                function_buttons.Add(ButtonFunction.F1, 0);
                function_buttons.Add(ButtonFunction.F2, 0);
                function_buttons.Add(ButtonFunction.F3, 0);
                function_buttons.Add(ButtonFunction.Shift, 0);
                
            }

            if(flavor == LCTLayout.LayoutFlavor.Message_single)
            {
                default_buttons.Add("middle");
                default_labels.Add("label_0");
                default_labels.Add("label_1");
                default_labels.Add("label_2");
                default_images.Add("image_0");
                default_images.Add("image_1");
                function_buttons.Add(ButtonFunction.BackSpace, 0);
                function_buttons.Add(ButtonFunction.Cancel, 0);
                function_buttons.Add(ButtonFunction.Enter, 0);
                function_buttons.Add(ButtonFunction.Clear, 0);
                function_buttons.Add(ButtonFunction.F1, 0);
                function_buttons.Add(ButtonFunction.F2, 0);
                // The single message button is checked as one F3 function button.
                function_buttons.Add(ButtonFunction.F3, 1);
                function_buttons.Add(ButtonFunction.Shift, 0);
                
            }
            if(flavor == LCTLayout.LayoutFlavor.Message_double)
            {
                default_buttons.Add("left");
                default_buttons.Add("right");
                default_labels.Add("label_0");
                default_labels.Add("label_1");
                default_labels.Add("label_2");
                default_images.Add("image_0");
                default_images.Add("image_1");
                function_buttons.Add(ButtonFunction.BackSpace, 0);
                function_buttons.Add(ButtonFunction.Cancel, 0);
                function_buttons.Add(ButtonFunction.Enter, 0);
                function_buttons.Add(ButtonFunction.Clear, 0);
                // The two message buttons are checked as exactly one F1 and one F2.
                function_buttons.Add(ButtonFunction.F1, 1);
                function_buttons.Add(ButtonFunction.F2, 1);
                function_buttons.Add(ButtonFunction.F3, 0);
                function_buttons.Add(ButtonFunction.Shift, 0);
            }

            if (flavor == LCTLayout.LayoutFlavor.Message_triple)
            {
                default_buttons.Add("left");
                default_buttons.Add("middle");
                default_buttons.Add("right");
                default_labels.Add("label_0");
                default_labels.Add("label_1");
                default_labels.Add("label_2");
                default_images.Add("image_0");
                default_images.Add("image_1");
                function_buttons.Add(ButtonFunction.BackSpace, 0);
                function_buttons.Add(ButtonFunction.Cancel, 0);
                function_buttons.Add(ButtonFunction.Enter, 0);
                function_buttons.Add(ButtonFunction.Clear, 0);
                // The three message buttons are checked as exactly one each of F1, F2 and F3.
                function_buttons.Add(ButtonFunction.F1, 1);
                function_buttons.Add(ButtonFunction.F2, 1);
                function_buttons.Add(ButtonFunction.F3, 1);
                function_buttons.Add(ButtonFunction.Shift, 0);
            }
            if (flavor == LCTLayout.LayoutFlavor.Login_double_input)
            {
                default_buttons.Add("cancel");
                default_buttons.Add("validate");
                // One clear button per input, clear_0 and clear_1, matching the two backspace and
                // two F3 entries below.
                default_buttons.Add("clear_0");
                default_buttons.Add("clear_1");
                default_buttons.Add("ab");
                default_buttons.Add("AB");
                default_buttons.Add("12");
                
                
                default_labels.Add("label_0");
                default_labels.Add("label_1");
                default_labels.Add("label_2");
                default_labels.Add("label_3");
                default_images.Add("image_0");
                default_images.Add("image_1");
                default_inputs.Add("input_0");
                default_inputs.Add("input_1");
                // Two backspace and two F3 buttons are required here, one per input.
                function_buttons.Add(ButtonFunction.BackSpace, 2);
                function_buttons.Add(ButtonFunction.Cancel, 1);
                function_buttons.Add(ButtonFunction.Enter, 1);
                function_buttons.Add(ButtonFunction.Clear, 0);
                function_buttons.Add(ButtonFunction.F1, 1);
                function_buttons.Add(ButtonFunction.F2, 1);
                function_buttons.Add(ButtonFunction.F3, 2);
                function_buttons.Add(ButtonFunction.Shift, 1);
            }
                
            if (flavor == LCTLayout.LayoutFlavor.Login_single_input)
            {
                default_buttons.Add("cancel");
                default_buttons.Add("validate");
                // The single input keeps the name input_1 and its clear button clear_1, not the
                // index 0 names.
                default_buttons.Add("clear_1");
                default_buttons.Add("ab");
                default_buttons.Add("AB");
                default_buttons.Add("12");
                default_labels.Add("label_0");
                default_labels.Add("label_1");
                default_labels.Add("label_2");
                default_labels.Add("label_3");
                default_images.Add("image_0");
                default_images.Add("image_1");
                default_inputs.Add("input_1");
                function_buttons.Add(ButtonFunction.BackSpace, 1);
                function_buttons.Add(ButtonFunction.Cancel, 1);
                function_buttons.Add(ButtonFunction.Enter, 1);
                function_buttons.Add(ButtonFunction.Clear, 0);
                function_buttons.Add(ButtonFunction.F1, 1);
                function_buttons.Add(ButtonFunction.F2, 1);
                // F3 is still required twice here even though only one input is listed.
                function_buttons.Add(ButtonFunction.F3, 2);
                function_buttons.Add(ButtonFunction.Shift, 1);
            }

            if (flavor == LCTLayout.LayoutFlavor.credit_card)
            {
                default_buttons.Add("button_back");
                default_buttons.Add("button_pay");
                default_buttons.Add("button_skip");
                default_buttons.Add("button_clr");
                
                
                default_labels.Add("label_1");
                default_labels.Add("label_0");
                default_labels.Add("label_2");
                default_labels.Add("label_3");

                // These label named objects are checked as images, so contains only matches them
                // when asked with LCTType.Image.
                default_images.Add("label_4");
                default_images.Add("label_5");
                default_images.Add("label_card_status");


                default_inputs.Add("input_num1");
                default_inputs.Add("input_num2");
                default_inputs.Add("input_num3");
                default_inputs.Add("input_num4");
                default_inputs.Add("input_mm");
                default_inputs.Add("input_yy");
                default_inputs.Add("input_cvv");
                
                // Credit card images are the three above plus image_0 and image_1, five names in
                // all.
                default_images.Add("image_0");
                default_images.Add("image_1");



                // Credit card needs cancel, enter, clear and F1 exactly once, and no backspace,
                // F2, F3 or shift.
                function_buttons.Add(ButtonFunction.BackSpace, 0);
                function_buttons.Add(ButtonFunction.Cancel, 1);
                function_buttons.Add(ButtonFunction.Enter, 1);
                function_buttons.Add(ButtonFunction.Clear, 1);
                function_buttons.Add(ButtonFunction.F1, 1);
                function_buttons.Add(ButtonFunction.F2, 0);
                function_buttons.Add(ButtonFunction.F3, 0);
                function_buttons.Add(ButtonFunction.Shift, 0);
            }


            
        }

        //Returns whether the object in question contains a match with the objectName(default obuject name passed varies according to type 
        //which has to specified in the type parameter)
        public bool contains(string objectName, LCTType type)
        {
            // Only the list for the given type is searched, so a name listed as an image is not
            // found when asked as a button.
            switch(type)
            {
                case LCTType.keyboardZone:
                    return true;
                case LCTType.Button:
                    {
                        return (default_buttons.Contains(objectName));
                    }
                case LCTType.Label:
                    {
                        return (default_labels.Contains(objectName));
                    }
                case LCTType.Image:
                    {
                        return (default_images.Contains(objectName));
                    }
                case LCTType.Input:
                    {
                        return (default_inputs.Contains(objectName));
                    }

                default:
                    return false;
            }

        }


        //This method determines whether the object added is allowed to be added to that particular layout flavor
        //For example: An input cannot be added to an enforced layout whereas a button can be added to an enforced layout
        public bool addAllowed(LCTObject obj)
        {
            // The button case casts obj to LCTButton, so an object whose type is Button must be an
            // LCTButton.
            switch(obj.type)
            {
                case LCTType.Button:
                    {
                        ((LCTButton)obj).buttonType = ButtonType.Data;//Makes sure that the button being added is a data button
                        ((LCTButton)obj).onlyData = true;
                        return true;
                    }
                case LCTType.Label:
                    return true;//A Label can be added to a layout, Label name can be anything
                case LCTType.Image:
                    return true;//An Image can be added to a layout, Image name can be anything
                case LCTType.Input:
                    return false;//AN Input cannot be added to a layout, No CUSTOMER SHOULD BE ALLOWED TO ADD AN INPUT!!!!!!NEVER!!!!!
                default:
                    return false;
            }

        }

        //This function determines whether an object can be pasted on an enforced layout
        //Button of type Function cannot be pasted
        //Button of type Data can be ppasted
        //Only Labels and Images can be pasted
        //No Input can be added on an enforced layout
        public bool pasteAllowed(LCTObject obj)
        {
            bool allow = false;
            switch (obj.type)
            {
                case LCTType.Button:
                    {
                        if (((LCTButton)obj).buttonType == ButtonType.Function)
                        {
                            allow = false;
                            MessageBox.Show("An function button can not be added to an enforced layout");
                            break;
                        }
                        else
                        {
                            ((LCTButton)obj).onlyData = true;
                            allow = true;
                            break;
                        }
                    }
                case LCTType.Label:
                    {
                        allow = true;
                        break;
                    }
                case LCTType.Image:
                    {
                        allow = true;
                        break;
                    }
                case LCTType.Input:
                    {
                        allow = false;
                        MessageBox.Show("An object of type input can not be added to an enforced layout");
                        break;//AN Input cannot be added to a layout, No CUSTOMER SHOULD BE ALLOWED TO ADD AN INPUT!!!!!!NEVER!!!!!
                    }
                default:
                    break;
            }
            return allow;
        }

        /// <summary>
        /// Returns true only when each of the eight function kinds appears exactly as many times as
        /// the flavor requires; a missing table entry, as for an unmatched flavor, counts as
        /// invalid.
        /// </summary>
        public bool areFunctionButtonsValid(LCTLayout layout)
        {
            try
            {
                if (countFunctionButtonsInLayout(layout, ButtonFunction.BackSpace) != function_buttons[ButtonFunction.BackSpace])
                    return false;
                if (countFunctionButtonsInLayout(layout, ButtonFunction.Cancel) != function_buttons[ButtonFunction.Cancel])
                    return false;
                if (countFunctionButtonsInLayout(layout, ButtonFunction.Clear) != function_buttons[ButtonFunction.Clear])
                    return false;
                if (countFunctionButtonsInLayout(layout, ButtonFunction.Enter) != function_buttons[ButtonFunction.Enter])
                    return false;
                if (countFunctionButtonsInLayout(layout, ButtonFunction.F1) != function_buttons[ButtonFunction.F1])
                    return false;
                if (countFunctionButtonsInLayout(layout, ButtonFunction.F2) != function_buttons[ButtonFunction.F2])
                    return false;
                if (countFunctionButtonsInLayout(layout, ButtonFunction.F3) != function_buttons[ButtonFunction.F3])
                    return false;
                if (countFunctionButtonsInLayout(layout, ButtonFunction.Shift) != function_buttons[ButtonFunction.Shift])
                    return false;
            }
            catch (KeyNotFoundException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// To check wether the function buttons are present in the layout or keyboard zone.
        /// </summary>
        /// <param name="layout">layout object</param>
        /// <param name="function">function of the type ButtonFunction</param>
        /// <returns>number of times the function is listed in the layout</returns>
        private int countFunctionButtonsInLayout(LCTLayout layout, ButtonFunction function)
        {
            // Items in the layout and buttons in every keyboard are added together, so a function
            // button in either place counts toward the same total.
            int count = 0;
            // loop through all the items in the layout
            foreach (LCTObject item in layout.items)
            {
                if ((item.type == LCTType.Button) && (((LCTButton)item).buttonType == ButtonType.Function) && (((LCTButton)item).function == function))
                {
                    count++;
                }
            }
            // loop through all the items in keyboard zone
            foreach (LCTKeyboard keyboard in layout.keyboardZone.keyboards)
            {
                // Every entry in a keyboard's buttons is treated as an LCTButton and is counted
                // without checking its type.
                foreach (LCTButton item in keyboard.buttons)
                {
                    if ((item.buttonType == ButtonType.Function) && (item.function == function))
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Gives the pin layout's clear, cancel and backspace function buttons the fixed names
        /// button_11, button_9 and correction; it does nothing for any other layout or when the
        /// layout is not marked to generate.
        /// </summary>
        public void renameFunctionButtonsInLayout(LCTLayout layout)
        {
            // The match is on the exact lower case name "pin".
            if (layout.Name != "pin")
                return;
            if (!layout.toGenerate)
            {
                return;
            }
            foreach (LCTObject item in layout.items)
            {
                if ((item.type == LCTType.Button) && (((LCTButton)item).buttonType == ButtonType.Function) && (((LCTButton)item).function == ButtonFunction.Clear))
                {
                    item.name = "button_11";//rename clear to button_11
                }
                if ((item.type == LCTType.Button) && (((LCTButton)item).buttonType == ButtonType.Function) && (((LCTButton)item).function == ButtonFunction.Cancel))
                {
                    item.name = "button_9";//rename cancel to button_9
                }
                if ((item.type == LCTType.Button) && (((LCTButton)item).buttonType == ButtonType.Function) && (((LCTButton)item).function == ButtonFunction.BackSpace))
                {
                    item.name = "correction";//rename backspace to correction
                }
            }
            // loop through all the items in keyboard zone
            foreach (LCTKeyboard keyboard in layout.keyboardZone.keyboards)
            {
                foreach (LCTButton item in keyboard.buttons)
                {
                    if ((item.type == LCTType.Button) && (item.buttonType == ButtonType.Function) && (item.function == ButtonFunction.Clear))
                    {
                        item.name = "button_11";//rename clear to button_11
                    }
                    if ((item.type == LCTType.Button) && (item.buttonType == ButtonType.Function) && (item.function == ButtonFunction.Cancel))
                    {
                        item.name = "button_9";//rename cancel to button_9
                    }
                    if ((item.type == LCTType.Button) && (item.buttonType == ButtonType.Function) && (item.function == ButtonFunction.BackSpace))
                    {
                        item.name = "correction";//rename backspace to correction
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when any item in the layout is an image named image_0; keyboard zone
        /// buttons are not searched.
        /// </summary>
        public bool checkSecureIndicatorPresent(LCTLayout layout)
        {
            bool ind_present = false;
            foreach (LCTObject item in layout.items)
            {
                if ((item.type == LCTType.Image) && (item.name == "image_0"))
                {
                    ind_present = true;
                }
            }
            return ind_present;
        }
    }
}
