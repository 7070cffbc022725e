using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;


using System.Xml;




namespace Buck_Model
{
partial class Buck
{
  	
   public double Fsw; //switching frequency (Hz)
   public double Fctrl; //frequency of switching regulator control loop (Hz)	
   public double Vin; //nominal input voltage (V)	
   public double Vout; //nominal output voltage (V)	
   public double Iout; //maximum output current (A)	
   public double Vout_SenseMax; //maximum Vout for which regulator can sense (V)	
   public double Vin_SenseMax; // maximum Vin for which regulator can sense (V)	
   public double Il_SenseMax; //maximum Il for which regulator can sense (A)	
   public double Rds1; //DS resistance for upper power MOSFET (ohms)	
   public double Rds2; //DS resistance for lower power MOSFET (ohms)	
   public double L; //inductor inductance (H)	
   public double DCR; //DC reistance of inductor (ohms)	
   public double Ccer; //total capacitance of ceramic output capacitors (F)	
   public double Celec; //total capacitance of electrolytic output capacitors (F)	
   public double ESRcer; //total ESR of ceramic output capacitors (ohms)	
   public double ESRelec; //total ESR of electrolytic output capacitors (ohms)	
   public double ESLcer; //total ESL of ceramic output capacitors (H)	
   public double ESLelec; //total ESL of electrolytic output capacitors (H)	
   public double Rfltr_a; //filter resistance from Vin to Vd (ohms)	
   public double Cfltr_a; //filter capacitance from Vin to Vd (F)	
   public double Rfltr_b; //filter resistance from Vin to Vd (ohms)	
   public double Cfltr_b; //filter capacitance from Vin to Vd (F)	

   public double Kpwm; //gain from control signal to duty cycle signal (-)
   public double Kfdbk; //gain from Vout to fdbk signal (-)
   public double Rds; 

   public double d; //duty cycle (-)
   public double R;
   public double Ts; //period of switching regulator control loop (s)
	
	

	
public Buck()
{
	
}

public int Read_Plant(string xml_data_path)
{
	// The return value reports whether any value read from the file differs from the one already
	// held, not whether parsing failed.
	int changed = 0;
	
	XmlDocument xmlDoc = new XmlDocument();
	// With no resolver, external DTDs and entities referenced by the file are not fetched.
	xmlDoc.XmlResolver = null;

	// Load throws on a missing file or malformed XML, so fields and derived values are left as
	// they were.
	xmlDoc.Load(xml_data_path);

    XmlNode node;

    
    // SelectSingleNode returns null for an absent element, and node.InnerText then throws. Fields
    // read before that point are already overwritten, but derived values are not recomputed.
    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Fsw");
    // Exact comparison: any parsed value that differs from the field sets changed to 1. On a fresh
    // object every field is 0, so the first load returns 1 unless every value is 0.
    if (Fsw != Convert.ToDouble(node.InnerText)) changed = 1;
    Fsw = Convert.ToDouble(node.InnerText);


    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Fctrl");
    if (Fctrl != Convert.ToDouble(node.InnerText)) changed = 1;
    Fctrl = Convert.ToDouble(node.InnerText);


    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Vin");
    if (Vin != Convert.ToDouble(node.InnerText)) changed = 1;
    Vin = Convert.ToDouble(node.InnerText);


    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Vout");
    if (Vout != Convert.ToDouble(node.InnerText)) changed = 1;
    Vout = Convert.ToDouble(node.InnerText);

	
    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Iout");
    if (Iout != Convert.ToDouble(node.InnerText)) changed = 1;
    Iout = Convert.ToDouble(node.InnerText);


    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Iout");
    if (Iout != Convert.ToDouble(node.InnerText)) changed = 1;
    Iout = Convert.ToDouble(node.InnerText);


    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Vout_SenseMax");
    if (Vout_SenseMax != Convert.ToDouble(node.InnerText)) changed = 1;
    Vout_SenseMax = Convert.ToDouble(node.InnerText);



    
 
    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Rds1");
    if (Rds1 != Convert.ToDouble(node.InnerText)) changed = 1;
    Rds1 = Convert.ToDouble(node.InnerText);

    
    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Rds2");
    if (Rds2 != Convert.ToDouble(node.InnerText)) changed = 1;
    Rds2 = Convert.ToDouble(node.InnerText);

    
    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/L");
    if (L != Convert.ToDouble(node.InnerText)) changed = 1;
    L = Convert.ToDouble(node.InnerText);


    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/DCR");
    if (DCR != Convert.ToDouble(node.InnerText)) changed = 1;
    DCR = Convert.ToDouble(node.InnerText);
    
	
    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Ccer");
    if (Ccer != Convert.ToDouble(node.InnerText)) changed = 1;
    Ccer = Convert.ToDouble(node.InnerText);


    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Celec");
    if (Celec != Convert.ToDouble(node.InnerText)) changed = 1;
    Celec = Convert.ToDouble(node.InnerText);


    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/ESRcer");
    if (ESRcer != Convert.ToDouble(node.InnerText)) changed = 1;
    ESRcer = Convert.ToDouble(node.InnerText);


    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/ESLcer");
    if (ESLcer != Convert.ToDouble(node.InnerText)) changed = 1;
    ESLcer = Convert.ToDouble(node.InnerText);


    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/ESRelec");
    if (ESRelec != Convert.ToDouble(node.InnerText)) changed = 1;
    ESRelec = Convert.ToDouble(node.InnerText);


    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/ESLelec");
    if (ESLelec != Convert.ToDouble(node.InnerText)) changed = 1;
    ESLelec = Convert.ToDouble(node.InnerText);


    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Kpwm");
    if (Kpwm != Convert.ToDouble(node.InnerText)) changed = 1;
    Kpwm = Convert.ToDouble(node.InnerText);


    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Cfltr_a");
    if (Cfltr_a != Convert.ToDouble(node.InnerText)) changed = 1;
    Cfltr_a = Convert.ToDouble(node.InnerText);


    node = xmlDoc.SelectSingleNode("/MODEL/PLANT/Rfltr_a");
    if (Rfltr_a != Convert.ToDouble(node.InnerText)) changed = 1;
    Rfltr_a = Convert.ToDouble(node.InnerText);   



   


    Compute_Dependent_Data();




	
	return(changed);
}

// Same keys as Read_Plant, read from MODEL.PLANT of a project JSON; returns 1 when any value changed.
public int Read_Plant_JSON(string json_data_path)
{
    int changed = 0;
    dynamic plant = JsonConvert.DeserializeObject(File.ReadAllText(json_data_path));
    plant = plant.MODEL.PLANT;

    if (Fsw != Convert.ToDouble(plant.Fsw)) changed = 1;
    Fsw = Convert.ToDouble(plant.Fsw);
    if (Fctrl != Convert.ToDouble(plant.Fctrl)) changed = 1;
    Fctrl = Convert.ToDouble(plant.Fctrl);
    if (Vin != Convert.ToDouble(plant.Vin)) changed = 1;
    Vin = Convert.ToDouble(plant.Vin);
    if (Vout != Convert.ToDouble(plant.Vout)) changed = 1;
    Vout = Convert.ToDouble(plant.Vout);
    if (Iout != Convert.ToDouble(plant.Iout)) changed = 1;
    Iout = Convert.ToDouble(plant.Iout);
    if (Vout_SenseMax != Convert.ToDouble(plant.Vout_SenseMax)) changed = 1;
    Vout_SenseMax = Convert.ToDouble(plant.Vout_SenseMax);
    if (Rds1 != Convert.ToDouble(plant.Rds1)) changed = 1;
    Rds1 = Convert.ToDouble(plant.Rds1);
    if (Rds2 != Convert.ToDouble(plant.Rds2)) changed = 1;
    Rds2 = Convert.ToDouble(plant.Rds2);
    if (L != Convert.ToDouble(plant.L)) changed = 1;
    L = Convert.ToDouble(plant.L);
    if (DCR != Convert.ToDouble(plant.DCR)) changed = 1;
    DCR = Convert.ToDouble(plant.DCR);
    if (Ccer != Convert.ToDouble(plant.Ccer)) changed = 1;
    Ccer = Convert.ToDouble(plant.Ccer);
    if (Celec != Convert.ToDouble(plant.Celec)) changed = 1;
    Celec = Convert.ToDouble(plant.Celec);
    if (ESRcer != Convert.ToDouble(plant.ESRcer)) changed = 1;
    ESRcer = Convert.ToDouble(plant.ESRcer);
    if (ESLcer != Convert.ToDouble(plant.ESLcer)) changed = 1;
    ESLcer = Convert.ToDouble(plant.ESLcer);
    if (ESRelec != Convert.ToDouble(plant.ESRelec)) changed = 1;
    ESRelec = Convert.ToDouble(plant.ESRelec);
    if (ESLelec != Convert.ToDouble(plant.ESLelec)) changed = 1;
    ESLelec = Convert.ToDouble(plant.ESLelec);
    if (Kpwm != Convert.ToDouble(plant.Kpwm)) changed = 1;
    Kpwm = Convert.ToDouble(plant.Kpwm);
    if (Cfltr_a != Convert.ToDouble(plant.Cfltr_a)) changed = 1;
    Cfltr_a = Convert.ToDouble(plant.Cfltr_a);
    if (Rfltr_a != Convert.ToDouble(plant.Rfltr_a)) changed = 1;
    Rfltr_a = Convert.ToDouble(plant.Rfltr_a);

    Compute_Dependent_Data();
    return(changed);
}

private void Compute_Dependent_Data()
{
    //compute dependent member data
    d=Vout/Vin;
    // Conduction-time weighted switch resistance. With Vin 12 and Vout 3.3, d = 0.275. With Rds1
    // 0.01 and Rds2 0.02, Rds = 0.01*0.275 + 0.02*0.725 = 0.01725 ohms. Vin of 0 gives an infinite
    // d instead of an exception.
    Rds=Rds1*d+(1-d)*Rds2;
    // Total series resistance in the inductor path, for example 0.01725 + 0.005 DCR = 0.02225
    // ohms.
    R=DCR+Rds;
    // Maps full sense range to 1: Vout_SenseMax 5 V gives Kfdbk 0.2.
    Kfdbk=1/Vout_SenseMax;
    
    // Fctrl 100000 Hz gives Ts = 1e-5 s. Fctrl of 0 yields infinity.
    Ts=1/Fctrl;
}
		
			
	
}

}
