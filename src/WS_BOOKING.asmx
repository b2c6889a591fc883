<%@ WebService Language="C#" CodeBehind="WS_BOOKING.asmx.cs" Class="WS_BOOKING.BOOKING" %>
