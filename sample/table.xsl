<?xml version="1.0" encoding="utf-8"?>
<!-- FileName = {0}.txt -->
<!-- Folder = Tables -->
<!-- Encoding = utf-8 -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="text" />
	<xsl:param name="ObjectName" />
	<xsl:param name="Author" />
	<xsl:template match="Parameters" mode="parameters">
		<Parameter KeyName="Author" DisplayName="Author" Description="Named at the top of each file" DefaultValue="Zalnomex" />
	</xsl:template>
	<xsl:template match="/">
		<xsl:for-each select="/Database/Tables/Table[@Name = $ObjectName]">
			<xsl:text>Table </xsl:text><xsl:value-of select="@Schema" />.<xsl:value-of select="@Name" />
			<xsl:text> (by </xsl:text><xsl:value-of select="$Author" /><xsl:text>)</xsl:text>
		</xsl:for-each>
	</xsl:template>
</xsl:stylesheet>
